using System;

[Serializable]
public class TimeParameter : System.ComponentModel.INotifyPropertyChanged
{
    #region Properties and Attributes

    /// <summary>
    /// Derived values, recomputed from EnteredValue and EnteredUnits whenever UserEnteredValue
    /// changes. With an unknown unit or a null value all three are 0.
    /// </summary>
    public double Hours, Minutes, Seconds;
    /// <summary>
    /// Public fields. Writing them directly skips both notification and conversion.
    /// </summary>
    public string enteredunits, enteredvalue, userenteredvalue, selectedunits;

    #endregion

    #region Control Properties

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string EnteredValue
    {
        get { return enteredvalue; }
        set
        {
            enteredvalue = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("EnteredValue"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string EnteredUnits
    {
        get { return enteredunits; }
        set
        {
            enteredunits = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("EnteredUnits"));
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string SelectedUnits
    {
        get { return selectedunits; }
        set
        {
            selectedunits = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SelectedUnits"));
                // Display conversion runs only while PropertyChanged has a subscriber. Without
                // one, the unit change is stored but UserEnteredValue is left as it was.
                if (value == "hr")
                {
                    if (EnteredUnits == "hr")
                    {
                        // When the selected unit equals the entered unit, the raw text is shown,
                        // so it is not reformatted by Precision.
                        UserEnteredValue = EnteredValue;
                    }
                    else
                    {
                        if (EnteredValue != null)
                        {
                            // Shows the stored Hours value, formatted with the shared precision.
                            // If EnteredValue is null, the display is cleared instead.
                            UserEnteredValue = Hours.ToString(StormQ2_Dev2.Utilities.Globals.Precision);
                        }
                        else
                        {
                            UserEnteredValue = null;
                        }
                    }
                }
                else if (value == "min")
                {
                    if (EnteredUnits == "min")
                    {
                        UserEnteredValue = EnteredValue;
                    }
                    else
                    {
                        if (EnteredValue != null)
                        {
                            UserEnteredValue = Minutes.ToString(StormQ2_Dev2.Utilities.Globals.Precision);
                        }
                        else
                        {
                            UserEnteredValue = null;
                        }
                    }
                }
                else if (value == "s")
                {
                    if (EnteredUnits == "s")
                    {
                        UserEnteredValue = EnteredValue;
                    }
                    else
                    {
                        if (EnteredValue != null)
                        {
                            UserEnteredValue = Seconds.ToString(StormQ2_Dev2.Utilities.Globals.Precision);
                        }
                        else
                        {
                            UserEnteredValue = null;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns a set and get method for a property used to bind to.
    /// </summary>
    public string UserEnteredValue
    {
        get { return userenteredvalue; }
        set
        {
            // The equality guard stops repeated conversion and notification when the same text is
            // set again.
            if (userenteredvalue != value)
            {
                userenteredvalue = value;
                if (PropertyChanged != null)
                {
                    // Conversion runs before notifying, so listeners read Hours, Minutes and
                    // Seconds already updated.
                    ConvertTimeandSave(value);
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UserEnteredValue"));
                }
                else
                {
                    // With no listener the value is kept and converted all the same.
                    ConvertTimeandSave(value);
                }
            }
        }
    }

    #endregion

    #region Other Functions

    /// <summary>
    /// ConvertTimeandSave takes user definity of time units and converts entered value to the three time units.
    /// </summary>
    private void ConvertTimeandSave(string UserInputTime)
    {
        //Assuming user enters hours
        if (EnteredUnits == "hr" && EnteredValue != null)
        {
            Hours = Convert.ToDouble(EnteredValue);
            Minutes = Convert.ToDouble(EnteredValue) * 60;
            Seconds = Convert.ToDouble(EnteredValue) * 60 * 60;
            return;
        }
        //Assuming user enters minutes
        if (EnteredUnits == "min" && EnteredValue != null)
        {
            // Example: 90 min gives 1.5 hr and 5400 s.
            Hours = Convert.ToDouble(EnteredValue) * 1.0 / 60.0;
            Minutes = Convert.ToDouble(EnteredValue);
            Seconds = Convert.ToDouble(EnteredValue) * 60;
            return;
        }
        //Assuming user enters seconds
        if (EnteredUnits == "s" && EnteredValue != null)
        {
            // Example: 5400 s gives 1.5 hr and 90 min.
            Hours = Convert.ToDouble(EnteredValue) * 1.0 / 3600.0;
            Minutes = Convert.ToDouble(EnteredValue) * 1.0 / 60.0;
            Seconds = Convert.ToDouble(EnteredValue);
            return;
        }
        // Reached for an unrecognised unit or a null value.
        Hours = 0;
        Minutes = 0;
        Seconds = 0;
    }

    #endregion

    /// <summary>
    /// Property changed provides change notification to the UI of a changed binding.
    /// </summary>
    [field: NonSerialized]
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
}
