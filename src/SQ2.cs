using System;

/// <summary>
/// The main class to hold the current UserProject.
/// </summary>
[Serializable]
public class SQ2 : System.ComponentModel.INotifyPropertyChanged
{
    #region Properties and Attributes

    /// <summary>
    /// Property changed provides change notification to the UI of a changed binding.
    /// </summary>
    [field: NonSerialized]
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// UserProject stores the current project with its collections of results and entries.
    /// </summary>
    public static StormQ2ProjectClass UserProject { get; set; }

    #endregion Properties
}
