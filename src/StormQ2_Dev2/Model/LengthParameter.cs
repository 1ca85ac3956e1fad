using StormQ2_Dev2.Utilities;
using System;

namespace StormQ2_Dev2.Model
{
    /// <summary>
    /// A time entered in one unit ("hr", "min" or "s") and shown in whichever unit is selected.
    /// Hours, Minutes and Seconds hold the same entry in all three units; for example, 1.5 hr gives
    /// 90 min and 5400 s.
    /// </summary>
    [Serializable()]
    public class LengthParameter : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// These are refreshed only when UserEnteredValue changes. Until then they reflect
        /// EnteredValue as it stood at the last change.
        /// </summary>
        public double Hours;
        public double Minutes;
        public double Seconds;
        public string enteredunits;
        public string enteredvalue;
        public string userenteredvalue;
        public string selectedunits;

        [field: NonSerialized()]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// ConvertTimeandSave reads EnteredValue and EnteredUnits rather than its argument, so set
        /// both of them before UserEnteredValue.
        /// </summary>
        public string EnteredValue { get { return enteredvalue; } set { enteredvalue = value; if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("EnteredValue")); } }
        public string EnteredUnits { get { return enteredunits; } set { enteredunits = value; if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("EnteredUnits")); } }
        /// <summary>
        /// The redisplay below runs only while something listens to PropertyChanged. Unit codes are
        /// compared exactly, case included; any other value leaves UserEnteredValue as it was.
        /// Setting UserEnteredValue here recomputes all three fields from EnteredValue.
        /// </summary>
        public string SelectedUnits { get { return selectedunits; } set { selectedunits = value; if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SelectedUnits"));
                    // After SelectedUnits property is changed, recalculate the value the user should see:
                    // If user chooses hours
                    if (value == "hr")
                    {   // if user entered hours then no need to convert
                        if (EnteredUnits == "hr")
                        { UserEnteredValue = EnteredValue; }
                        // if user entered anthing else, convert to hr to display
                        else if (EnteredValue != null)
                        { UserEnteredValue = Hours.ToString(Globals.Precision); }
                        else
                        { UserEnteredValue = null; }
                    }
                    // If user chooses minutes
                    else if(value == "min")
                    {   // if user entered minutes then no need to convert
                        if (EnteredUnits == "min")
                        { UserEnteredValue = EnteredValue; }
                        // if user entered anything else, convert to min to display
                        else if (EnteredValue != null)
                        { UserEnteredValue = Minutes.ToString(Globals.Precision); }
                        else
                        { UserEnteredValue = null; }
                    }
                    // If user chooses seconds
                    else if(value == "s")
                    {   // if user entered seconds then no need to convert
                        if (EnteredUnits == "s")
                        { UserEnteredValue = EnteredValue; }
                        // if user entered anything else, convert to s to display
                        else if (EnteredValue != null)
                        { UserEnteredValue = Seconds.ToString(Globals.Precision); }
                        else
                        { UserEnteredValue = null; }
                    }
                }
            } }
        public string UserEnteredValue { 
            get { return userenteredvalue; } 
            set 
            {   if (userenteredvalue != value)
                {   userenteredvalue = value;
                    if (PropertyChanged != null)
                    { ConvertTimeandSave(value);//call function for setting converted time units
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UserEnteredValue"));
                    }
                    else
                    { ConvertTimeandSave(value); }
                }
            } 
        }

        // Function for saving an entered time in different units
        private void ConvertTimeandSave(string UserInputTime)
        {
            // If user enters hours, then by default fill minutes and seconds all with converted values
            if (EnteredUnits == "hr" && EnteredValue != null)
            {
                Hours = Convert.ToDouble(EnteredValue);
                Minutes = Convert.ToDouble(EnteredValue) * 60;
                Seconds = Convert.ToDouble(EnteredValue) * 60 * 60;
            }
            // If user enters minutes, then by default fill hours and seconds with converted values
            else if (EnteredUnits == "min" && EnteredValue != null)
            {
                Hours = Convert.ToDouble(EnteredValue) * 1.0 / 60;
                Minutes = Convert.ToDouble(EnteredValue);
                Seconds = Convert.ToDouble(EnteredValue) * 60;
            }
            // If user enters seconds, then by default fill hours and minutes with converted values
            else if (EnteredUnits == "s" && EnteredValue != null)
            {
                // For example, 90 s gives 0.025 hr and 1.5 min.
                Hours = Convert.ToDouble(EnteredValue) * 1.0 / (60 * 60);
                Minutes = Convert.ToDouble(EnteredValue) * 1.0 / 60;
                Seconds = Convert.ToDouble(EnteredValue);
            }
            else // otherwise default to zero (shouldn't come to this point, but just in case)
            {
                // Unrecognised units or a null EnteredValue reset all three fields to zero.
                Hours = 0;
                Minutes = 0;
                Seconds = 0;
            }

        }
    }
}
