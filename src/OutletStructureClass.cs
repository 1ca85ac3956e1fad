/*
 * Holds one outlet structure's settings: outfall pipe values, tailwater options and channel
 * geometry, an elevation range, routing switches and values, a collection of stages and the
 * hydrograph entries routed through it, plus an elevation-discharge table and plot text. The outer
 * class and its two nested types, RoutedHydrograph and Stage, implement INotifyPropertyChanged.
 * Their wrapped setters store a value and then raise PropertyChanged with the matching property
 * name. Almost all numbers are kept as strings, so they must be parsed wherever they are read. All
 * three types are serializable with their events excluded, and Clone on each returns a shallow
 * copy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;

/// <summary>
/// Serializable so the whole structure, including its stages, routed hydrograph entries and tables,
/// can be saved as one object graph; the event field is excluded so listeners are not saved with
/// it.
/// </summary>
[Serializable]
public class OutletStructureClass: INotifyPropertyChanged
{
    // Define the "PropertyChanged" event (implement INotifyPropertyChanged).
    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    // Create a shallow copy of this object.
    public object Clone()
    {
        // Shallow copy: RoutingHydrographs, RoutedHydrographs, Stages and ElevationDischargeTable
        // are the same objects in both, so adding a stage to the copy's collection adds it to the
        // original's too. The PropertyChanged delegate is copied as well, so handlers on the
        // original also hear the copy's changes. The result is typed object and must be cast back.
        return this.MemberwiseClone();
    }

    // Identifying name of the outlet structure
    public string name { get; set; }

    /// <summary>
    /// The only plain field among these members; the rest are private auto-properties, and all of
    /// them back the public wrappers further down.
    /// </summary>
    private int selectedroutingtabindex;
    private bool isoutletstructurechecked { get; set; }
    private bool istailwaterconditionschecked { get; set; }
    /// <summary>
    /// Nullable flags have a third state, null, that is distinct from false. The two flags are set
    /// independently, so nothing here prevents both from being true, or both from being null, at
    /// the same time.
    /// </summary>
    private bool? istailwaterconstant { get; set; }
    private bool? istailwaterchannel { get; set; }
    /// <summary>
    /// Outfall values are stored as entered text; for example a barrel count of two is held as the
    /// string "2", not as an int.
    /// </summary>
    private string constanttailwaterelevation { get; set; }
    private string outfallinvert { get; set; }
    private string outfalldiameter { get; set; }
    private string outfalllength { get; set; }
    private string outfallslope { get; set; }
    private string outfallmanning { get; set; }
    private string outfallcoefficient { get; set; }
    private string outfallnumberbarrels { get; set; }

    /// <summary>
    /// This range is text, while StorageComponent in ElevationStorageClass keeps its range as
    /// doubles, so moving a value between the two needs parsing and formatting.
    /// </summary>
    private string minimumelevation { get; set; }
    private string maximumelevation { get; set; }

    /// <summary>
    /// The checked flags pair with constantinflow, basinbypass and infiltrationrate, but storing a
    /// value does not set its flag, and clearing a flag does not clear its value.
    /// </summary>
    private string routinginterval { get; set; }
    private string elevationstoragename { get; set; }
    private string startingelevation { get; set; }
    /// <summary>
    /// Only stored and announced; this class does not copy any values into its other settings when
    /// this turns true.
    /// </summary>
    private bool applyglobalsettings { get; set; }
    private bool infiltrationrateischecked { get; set; }
    private bool basindrawdownischecked { get; set; }
    private bool basinbypassischecked { get; set; }
    private bool constantinflowischecked { get; set; }
    private string constantinflow { get; set; }
    private string basinbypass { get; set; }
    private string infiltrationrate { get; set; }
    /// <summary>
    /// The channel values keep their text whatever IsTailwaterChannel holds; changing that flag
    /// neither clears nor announces them.
    /// </summary>
    private string channelbottomelevation { get; set; }
    private string mannings { get; set; }
    private string channelslope { get; set; }
    private string basewidth { get; set; }
    private string leftsideslope { get; set; }
    private string rightsideslope { get; set; }
    private string outfallinletconfiguration { get; set; }
    private string outfallpipematerial { get; set; }
    private string outfallpipeshape { get; set; }

    /// <summary>
    /// RoutingHydrographs is a List, so adding or removing an item raises no notification.
    /// RoutedHydrographs and Stages are ObservableCollections, which raise CollectionChanged on
    /// add, remove and replace. Assigning a new collection to any of the three raises no
    /// PropertyChanged, because these are plain auto-properties.
    /// </summary>
    public List<GlobalHydrograph> RoutingHydrographs { get; set; }
    public ObservableCollection<RoutedHydrograph> RoutedHydrographs { get; set; }
    public ObservableCollection<Stage> Stages { get; set; }


    /// <summary>
    /// A routed-hydrograph entry of this structure. It carries its own copies of the routing
    /// switches and values, separate from the outer class's properties with the same names; setting
    /// one never changes the other.
    /// </summary>
    [Serializable]
    public class RoutedHydrograph: INotifyPropertyChanged
    {
        // Create a shallow copy of this object.
        public object Clone()
        {
            // Shallow copy: RoutingTable and RoutingTablePeaks stay shared, so editing rows in a
            // clone's table edits the original's.
            return this.MemberwiseClone();
        }

        // Define the "PropertyChanged" event.
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public fields with no notification. GlobalHydrographIndex defaults to 0 when never
        /// assigned, which cannot be told apart from a deliberate index of 0.
        /// </summary>
        public int GlobalHydrographIndex;
        public DataTable RoutingTable;
        public DataTable RoutingTablePeaks;
        public string RoutedHydrographPlot;

        /// <summary>
        /// Plain private fields rather than the auto-properties used elsewhere in this file; each
        /// one backs one wrapper below.
        /// </summary>
        private string inflowhydrographname;
        private string routedhydrographname;
        private string infiltrationrate;
        private string constantinflow;
        private string basinbypass;
        private string startingelevation;
        /// <summary>
        /// issavechecked and the four other flags all start as false in a new instance.
        /// </summary>
        private bool issavechecked;
        private bool infiltrationrateischecked;
        private bool basinbypassischecked;
        private bool basindrawdownischecked;
        private bool constantinflowischecked;

        /// <summary>
        /// Same pattern as the outer class: store, then raise with a literal name. If a property is
        /// renamed without changing its string, listeners keep waiting for a name that never
        /// arrives.
        /// </summary>
        public bool BasinDrawdownIsChecked
        {
            get
            {
                return this.basindrawdownischecked;
            }
            set
            {
                this.basindrawdownischecked = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("BasinDrawdownIsChecked"));
                }
            }
        }

        /// <summary>
        /// Toggling this flag does not touch ConstantInflow; both keep their values independently.
        /// </summary>
        public bool ConstantInflowIsChecked
        {
            get
            {
                return this.constantinflowischecked;
            }
            set
            {
                this.constantinflowischecked = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("ConstantInflowIsChecked"));
                }
            }
        }

        public bool BasinBypassIsChecked
        {
            get
            {
                return this.basinbypassischecked;
            }
            set
            {
                this.basinbypassischecked = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("BasinBypassIsChecked"));
                }
            }
        }

        public bool InfiltrationRateIsChecked
        {
            get
            {
                return this.infiltrationrateischecked;
            }
            set
            {
                this.infiltrationrateischecked = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("InfiltrationRateIsChecked"));
                }
            }
        }

        /// <summary>
        /// Stored and announced only; this class does not act on the flag.
        /// </summary>
        public bool IsSaveChecked
        {
            get
            {
                return this.issavechecked;
            }
            set
            {
                this.issavechecked = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("IsSaveChecked"));
                }
            }
        }

        public string BasinBypass
        {
            get
            {
                return this.basinbypass;
            }
            set
            {
                this.basinbypass = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("BasinBypass"));
                }
            }
        }

        public string ConstantInflow
        {
            get
            {
                return this.constantinflow;
            }
            set
            {
                this.constantinflow = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("ConstantInflow"));
                }
            }
        }

        /// <summary>
        /// Text with no check against the structure's MinimumElevation or MaximumElevation, so a
        /// value outside that range is kept as given.
        /// </summary>
        public string StartingElevation
        {
            get
            {
                return this.startingelevation;
            }
            set
            {
                this.startingelevation = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("StartingElevation"));
                }
            }
        }

        public string InfiltrationRate
        {
            get
            {
                return this.infiltrationrate;
            }
            set
            {
                this.infiltrationrate = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("InfiltrationRate"));
                }
            }
        }

        /// <summary>
        /// Neither name is checked for uniqueness among RoutedHydrographs, and neither is matched
        /// against the items in RoutingHydrographs by this class.
        /// </summary>
        public string RoutedHydrographName
        {
            get
            {
                return this.routedhydrographname;
            }
            set
            {
                this.routedhydrographname = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("RoutedHydrographName"));
                }
            }
        }

        public string InflowHydrographName
        {
            get
            {
                return this.inflowhydrographname;
            }
            set
            {
                this.inflowhydrographname = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("InflowHydrographName"));
                }
            }
        }
    }


    /// <summary>
    /// One stage of the outlet. Every geometry and hydraulic value is text, and StageType is free
    /// text, so every field exists on every stage whatever its type; this class places no limits on
    /// which fields a given type may use.
    /// </summary>
    [Serializable]
    public class Stage: INotifyPropertyChanged
    {
        // Create a shallow copy of this object.
        public object Clone()
        {
            // Every member is a string or a bool, so the copy is fully independent of the original
            // except for the shared PropertyChanged delegate.
            return this.MemberwiseClone();
        }

        // Define the "PropertyChanged" event.
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        // Autoimplement properties, and fire PropertyChanged as applicable.

        private string pipematerial { get; set; }
        /// <summary>
        /// Storage for the wrappers below, declared as private auto-properties.
        /// </summary>
        private string pipeshape { get; set; }
        private string pipeinletconfiguration { get; set; }
        private string diameter { get; set; }
        private string invert { get; set; }
        private string dischargecoefficient { get; set; }
        private string stagename { get; set; }
        private string stagetype { get; set; }
        private string width { get; set;  }
        private string height { get; set; }
        private string perimeter { get; set; }
        private string area { get; set; }
        private string length { get; set;  }
        private string slope { get; set; }
        private string manning { get; set; }
        private string numberofbarrels { get; set; }
        private string target { get; set; }
        private string interiorangle { get; set; }
        /// <summary>
        /// targetchecked starts as false, and the Target text is kept whether or not the flag is
        /// set.
        /// </summary>
        private bool targetchecked { get; set; }


        /// <summary>
        /// Stored as text with no range check, so "0", "360" or a non-numeric string are all
        /// accepted.
        /// </summary>
        public string InteriorAngle
        {
            get
            {
                return this.interiorangle;
            }
            set
            {
                this.interiorangle = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("InteriorAngle"));
                }
            }
        }

        public string PipeInletConfiguration
        {
            get
            {
                return this.pipeinletconfiguration;
            }
            set
            {
                this.pipeinletconfiguration = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("PipeInletConfiguration"));
                }
            }
        }

        public string PipeShape
        {
            get
            {
                return this.pipeshape;
            }
            set
            {
                this.pipeshape = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("PipeShape"));
                }
            }
        }

        public string PipeMaterial
        {
            get
            {
                return this.pipematerial;
            }
            set
            {
                this.pipematerial = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("PipeMaterial"));
                }
            }
        }

        /// <summary>
        /// Toggling TargetChecked raises only its own event; Target is neither cleared nor
        /// re-announced.
        /// </summary>
        public bool TargetChecked
        {
            get
            {
                return this.targetchecked;
            }
            set
            {
                this.targetchecked = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("TargetChecked"));
                }
            }
        }
        public string Target
        {
            get
            {
                return this.target;
            }
            set
            {
                this.target = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Target"));
                }
            }
        }

        /// <summary>
        /// NumberofBarrels keeps its lowercase "of" in both the property name and the event string,
        /// so listeners must use exactly that spelling.
        /// </summary>
        public string NumberofBarrels
        {
            get
            {
                return this.numberofbarrels;
            }
            set
            {
                this.numberofbarrels = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("NumberofBarrels"));
                }
            }
        }


        /// <summary>
        /// Stage has Manning, while the outer class has both OutfallManning and Mannings; all three
        /// are separate values.
        /// </summary>
        public string Manning
        {
            get
            {
                return this.manning;
            }
            set
            {
                this.manning = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Manning"));
                }
            }
        }


        public string Slope
        {
            get
            {
                return this.slope;
            }
            set
            {
                this.slope = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Slope"));
                }
            }
        }


        public string Length
        {
            get
            {
                return this.length;
            }
            set
            {
                this.length = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Length"));
                }
            }
        }


        public string Area
        {
            get
            {
                return this.area;
            }
            set
            {
                this.area = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Area"));
                }
            }
        }


        public string Perimeter
        {
            get
            {
                return this.perimeter;
            }
            set
            {
                this.perimeter = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Perimeter"));
                }
            }
        }


        public string Height
        {
            get
            {
                return this.height;
            }
            set
            {
                this.height = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Height"));
                }
            }
        }


        public string Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Width"));
                }
            }
        }


        public string DischargeCoefficient
        {
            get
            {
                return this.dischargecoefficient;
            }
            set
            {
                this.dischargecoefficient = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("DischargeCoefficient"));
                }
            }
        }

        /// <summary>
        /// The invert is text and is not compared with the structure's MinimumElevation,
        /// MaximumElevation or OutfallInvert.
        /// </summary>
        public string Invert
        {
            get
            {
                return this.invert;
            }
            set
            {
                this.invert = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Invert"));
                }
            }
        }


        /// <summary>
        /// StageName is not checked for uniqueness within Stages.
        /// </summary>
        public string StageName
        {
            get
            {
                return this.stagename;
            }
            set
            {
                this.stagename = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("StageName"));
                }
            }
        }


        /// <summary>
        /// Changing the type raises only StageType; none of the dimension fields is reset, so
        /// values entered under a previous type remain.
        /// </summary>
        public string StageType
        {
            get
            {
                return this.stagetype;
            }
            set
            {
                this.stagetype = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("StageType"));
                }
            }
        }

        public string Diameter
        {
            get
            {
                return this.diameter;
            }
            set
            {
                this.diameter = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Diameter"));
                }
            }
        }
    }

    // Implement an OutfallManning property, and fire PropertyChanged as applicable. 
    public string OutfallManning
    {
        get
        {
            return this.outfallmanning;
        }
        set
        {
            this.outfallmanning = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("OutfallManning"));
            }
        }
    }

    // Implement an OutfallSlope property, and fire PropertyChanged as applicable. 
    public string OutfallSlope
    {
        get
        {
            return this.outfallslope;
        }
        set
        {
            this.outfallslope = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("OutfallSlope"));
            }
        }
    }


    // Implement an OutfallLength property, and fire PropertyChanged as applicable. 
    public string OutfallLength
    {
        get
        {
            return this.outfalllength;
        }
        set
        {
            this.outfalllength = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("OutfallLength"));
            }
        }
    }

    // Implement an OutfallDiameter property, and fire PropertyChanged as applicable. 
    public string OutfallDiameter
    {
        get
        {
            return this.outfalldiameter;
        }
        set
        {
            this.outfalldiameter = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("OutfallDiameter"));
            }
        }
    }

    // Implement an OutfallInvert property, and fire PropertyChanged as applicable. 
    public string OutfallInvert
    {
        get
        {
            return this.outfallinvert;
        }
        set
        {
            this.outfallinvert = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("OutfallInvert"));
            }
        }
    }

    // Implement a ConstantTailwaterElevation property, and fire PropertyChanged as applicable. 
    public string ConstantTailwaterElevation
    {
        get
        {
            return this.constanttailwaterelevation;
        }
        set
        {
            this.constanttailwaterelevation = value;
            // Kept even when IsTailwaterConstant is false or null; switching that flag does not
            // clear the elevation.
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("ConstantTailwaterElevation"));
            }
        }
    }

    // Implement an IsOutletStructureChecked property, and fire PropertyChanged as applicable. 
    public bool IsOutletStructureChecked
    {
        get
        {
            return this.isoutletstructurechecked;
        }
        set
        {
            this.isoutletstructurechecked = value;
            // Only stored and announced; the outfall and stage settings keep their values whether
            // this is true or false.
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("IsOutletStructureChecked"));
            }
        }
    }

    // Implement an IsTailwaterConditionsChecked property, and fire PropertyChanged as applicable. 
    public bool IsTailwaterConditionsChecked
    {
        get
        {
            return this.istailwaterconditionschecked;
        }
        set
        {
            // Independent of IsTailwaterConstant and IsTailwaterChannel; turning this off does not
            // reset them.
            this.istailwaterconditionschecked = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("IsTailwaterConditionsChecked"));
            }
        }
    }


    // Implement an IsTailwaterConstant property, and fire PropertyChanged as applicable. 
    public bool? IsTailwaterConstant
    {
        get
        {
            return this.istailwaterconstant;
        }
        set
        {
            // Assigning null is allowed and raises the event like any other value.
            this.istailwaterconstant = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("IsTailwaterConstant"));
            }
        }
    }


    // Implement an IsTailwaterChannel property, and fire PropertyChanged as applicable. 
    public bool? IsTailwaterChannel
    {
        get
        {
            return this.istailwaterchannel;
        }
        set
        {
            this.istailwaterchannel = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("IsTailwaterChannel"));
            }
        }
    }


    // Implement a Name property, and fire PropertyChanged as applicable. 
    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            // The public lowercase name field can also be written directly, which bypasses this
            // setter and raises no event.
            this.name = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("Name"));
            }
        }
    }

    // Implement an OutfallNumberBarrels property, and fire PropertyChanged as applicable. 
    public string OutfallNumberBarrels
    {
        get
        {
            return this.outfallnumberbarrels;
        }
        set
        {
            // A text value, separate from each Stage's NumberofBarrels, which uses different
            // casing in its name.
            this.outfallnumberbarrels = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("OutfallNumberBarrels"));
            }
        }
    }

    // Implement an OutfallCoefficient property, and fire PropertyChanged as applicable. 
    public string OutfallCoefficient
    {
        get
        {
            return this.outfallcoefficient;
        }
        set
        {
            // Separate from each Stage's DischargeCoefficient; neither one feeds the other.
            this.outfallcoefficient = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("OutfallCoefficient"));
            }
        }
    }

    /// <summary>
    /// These three outfall descriptors sit alongside Stage's PipeInletConfiguration, PipeMaterial
    /// and PipeShape, but are stored separately on the structure.
    /// </summary>
    public string OutfallInletConfiguration
    {
        get
        {
            return this.outfallinletconfiguration;
        }
        set
        {
            this.outfallinletconfiguration = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("OutfallInletConfiguration"));
            }
        }
    }

    public string OutfallPipeMaterial
    {
        get
        {
            return this.outfallpipematerial;
        }
        set
        {
            this.outfallpipematerial = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("OutfallPipeMaterial"));
            }
        }
    }
    public string OutfallPipeShape
    {
        get
        {
            return this.outfallpipeshape;
        }
        set
        {
            this.outfallpipeshape = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("OutfallPipeShape"));
            }
        }
    }


    // Implement a MaximumElevation property, and fire PropertyChanged as applicable. 
    public string MaximumElevation
    {
        get
        {
            return this.maximumelevation;
        }
        set
        {
            // No check ties this to MinimumElevation, so a maximum below the minimum is stored as
            // given.
            this.maximumelevation = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("MaximumElevation"));
            }
        }
    }


    // Implement an MinimumElevation property, and fire PropertyChanged as applicable. 
    public string MinimumElevation
    {
        get
        {
            return this.minimumelevation;
        }
        set
        {
            this.minimumelevation = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("MinimumElevation"));
            }
        }
    }

    // Implement a RoutingInterval property, and fire PropertyChanged as applicable. 
    public string RoutingInterval

    {
        get
        {
            return this.routinginterval;
        }
        set
        {
            // Text, so values such as "0", a negative number or an empty string are all accepted;
            // this class does not guard against any of them.
            this.routinginterval = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("RoutingInterval"));
            }
        }
    }



    // Implement an ElevationStorageName property, and fire PropertyChanged as applicable. 
    public string ElevationStorageName
    {
        get
        {
            return this.elevationstoragename;
        }
        set
        {
            // Links this structure to an elevation-storage object by name only, not by reference;
            // if no such object has this name, this class neither detects nor reports it.
            this.elevationstoragename = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("ElevationStorageName"));
            }
        }
    }


    // Implement a StartingElevation property, and fire PropertyChanged as applicable. 
    public string StartingElevation
    {
        get
        {
            return this.startingelevation;
        }
        set
        {
            // Separate from each RoutedHydrograph's StartingElevation; changing it here leaves
            // existing entries untouched.
            this.startingelevation = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("StartingElevation"));
            }
        }
    }


    // Implement an InfiltrationRate property, and fire PropertyChanged as applicable. 
    public string InfiltrationRate
    {
        get
        {
            return this.infiltrationrate;
        }
        set
        {
            this.infiltrationrate = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("InfiltrationRate"));
            }
        }
    }


    // Implement an ApplyGlobalSettings property, and fire PropertyChanged as applicable. 
    public bool ApplyGlobalSettings
    {
        get
        {
            return this.applyglobalsettings;
        }
        set
        {
            this.applyglobalsettings = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("ApplyGlobalSettings"));
            }
        }
    }


    // Implement an InfiltrationRateIsChecked property, and fire PropertyChanged as applicable. 
    public bool InfiltrationRateIsChecked
    {
        get
        {
            return this.infiltrationrateischecked;
        }
        set
        {
            this.infiltrationrateischecked = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("InfiltrationRateIsChecked"));
            }
        }
    }

    // Implement a BasinDrawdownIsChecked property, and fire PropertyChanged as applicable. 
    public bool BasinDrawdownIsChecked
    {
        get
        {
            return this.basindrawdownischecked;
        }
        set
        {
            // Unlike the other three switches, drawdown has no value property paired with it, here
            // or in RoutedHydrograph.
            this.basindrawdownischecked = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("BasinDrawdownIsChecked"));
            }
        }
    }

    // Implement an BasinBypassIsChecked property, and fire PropertyChanged as applicable. 
    public bool BasinBypassIsChecked
    {
        get
        {
            return this.basinbypassischecked;
        }
        set
        {
            this.basinbypassischecked = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("BasinBypassIsChecked"));
            }
        }
    }

    // Implement an ConstantInflowIsChecked property, and fire PropertyChanged as applicable. 
    public bool ConstantInflowIsChecked
    {
        get
        {
            return this.constantinflowischecked;
        }
        set
        {
            this.constantinflowischecked = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("ConstantInflowIsChecked"));
            }
        }
    }

    // Implement a ConstantInflow property, and fire PropertyChanged as applicable. 
    public string ConstantInflow
    {
        get
        {
            return this.constantinflow;
        }
        set
        {
            this.constantinflow = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("ConstantInflow"));
            }
        }
    }

    // Implement a BasinBypass property, and fire PropertyChanged as applicable. 
    public string BasinBypass
    {
        get
        {
            return this.basinbypass;
        }
        set
        {
            this.basinbypass = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("BasinBypass"));
            }
        }
    }

    // Implement a ChannelBottomElevation property, and fire PropertyChanged as applicable. 
    public string ChannelBottomElevation
    {
        get
        {
            return this.channelbottomelevation;
        }
        set
        {
            this.channelbottomelevation = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("ChannelBottomElevation"));
            }
        }
    }

    // Implement a Mannings property, and fire PropertyChanged as applicable. 
    public string Mannings
    {
        get
        {
            return this.mannings;
        }
        set
        {
            // Separate from OutfallManning and from each Stage's Manning, even though all three
            // hold a roughness value as text.
            this.mannings = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("Mannings"));
            }
        }
    }

    // Implement a ChannelSlope property, and fire PropertyChanged as applicable. 
    public string ChannelSlope
    {
        get
        {
            return this.channelslope;
        }
        set
        {
            this.channelslope = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("ChannelSlope"));
            }
        }
    }

    // Implement a BaseWidth property, and fire PropertyChanged as applicable. 
    public string BaseWidth
    {
        get
        {
            return this.basewidth;
        }
        set
        {
            this.basewidth = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("BaseWidth"));
            }
        }
    }

    // Implement a LeftSideSlope property, and fire PropertyChanged as applicable. 
    public string LeftSideSlope
    {
        get
        {
            return this.leftsideslope;
        }
        set
        {
            // The left and right slopes are separate values; setting one does not copy it to the
            // other.
            this.leftsideslope = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("LeftSideSlope"));
            }
        }
    }

    // Implement a RightSideSlope property, and fire PropertyChanged as applicable. 
    public string RightSideSlope
    {
        get
        {
            return this.rightsideslope;
        }
        set
        {
            this.rightsideslope = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("RightSideSlope"));
            }
        }
    }
    public int SelectedRoutingTabIndex
    {
        get
        {
            return this.selectedroutingtabindex;
        }
        set
        {
            // Any int is stored and announced, including negative values; no bounds check is made.
            this.selectedroutingtabindex = value;
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("SelectedRoutingTabIndex"));
            }
        }
    }

    /// <summary>
    /// Public fields with no notification: assigning them raises nothing, and a clone shares the
    /// same ElevationDischargeTable instance.
    /// </summary>
    public string DischargeElevationPlot;
    public DataTable ElevationDischargeTable;
}
