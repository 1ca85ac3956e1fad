/*
 * Drives a WPF window for editing a project-wide list of TR-55 peak items, shared through
 * SQ2.UserProject.ListofTR55Peaks by the list view and both peak combo boxes. Selecting an item,
 * pressing Enter, or a binding writing a new value into an item calls Compute_TR55_Peak. That
 * method validates the selected item's text fields, interpolates coefficients from
 * per-distribution tables, writes QPeak and RunoffDepth back as text, and then calls
 * Compute_Volume_Estimate. Every computation reads and writes the item at
 * listvTR55Peaks.SelectedIndex, so a selection must exist before any of them runs. Collection
 * edits and source updates set GHValue.ChangesMade to mark unsaved work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
#pragma warning disable CS0168
#pragma warning disable CS0414


namespace StormQ2_Dev2
{
	/// <summary>
	/// Interaction logic for TR55PeakFlow.xaml
	/// </summary>
	public partial class TR55PeakFlow : Window
	{
		/// <summary>
		/// Both peak combo boxes use the same list as the list view, so a combo index is also an
		/// index into ListofTR55Peaks; Event_ComboPeak_SelectionChanged relies on this.
		/// </summary>
		public TR55PeakFlow()
		{
			InitializeComponent();

			//TR-55 Peak Flow window items load
			listvTR55Peaks.ItemsSource = SQ2.UserProject.ListofTR55Peaks;
			// OnCollectionChanged hooks or unhooks PropertyChanged only for items added or removed
			// after this subscription; items already in the list at load are not touched here.
			SQ2.UserProject.ListofTR55Peaks.CollectionChanged += this.OnCollectionChanged;

			cb_input_PeakInflow.ItemsSource = SQ2.UserProject.ListofTR55Peaks;
			cb_input_PeakOutflow.ItemsSource = SQ2.UserProject.ListofTR55Peaks;
			cb_input_TimeofConcentration.ItemsSource = SQ2.UserProject.ListofTravelTimes;

			//Set to first index if there are any TR-55 peaks
			if (listvTR55Peaks.Items.Count > 0)
			{
				// Setting the index raises listvTR55Peaks_SelectionChanged, which computes the
				// first item straight away.
				listvTR55Peaks.SelectedIndex = 0;
			}     
			
		}

		/// <summary>
		/// Runs for every add, remove and move. The move buttons call RemoveAt and then Insert,
		/// which raises two events, so the moved item is unsubscribed and then subscribed again.
		/// </summary>
		private void OnCollectionChanged(Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			SQ2.UserProject.GHValue.ChangesMade = true;

			if (e.NewItems != null)
				foreach (TR55PeakClass newItem in e.NewItems)
					newItem.PropertyChanged += this.MyType_PropertyChanged;

			if (e.OldItems != null)
				foreach (TR55PeakClass oldItem in e.OldItems)
					oldItem.PropertyChanged -= this.MyType_PropertyChanged;
		}

		private void MyType_PropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			// Could be from ComboBox or TextBox
			TextBox focusedBox = FocusManager.GetFocusedElement(this) as TextBox;
			if (focusedBox == null)
			{
				return;
			}
			if (focusedBox.Name == "EditableText")
			{
				return;
			}
		}


		/// <summary>
		/// Runs once a nonnegative index is set, including index 0 from the constructor. It undoes
		/// the red warning and the disabled inputs that PreviewTextInput sets when text is typed
		/// with no selection.
		/// </summary>
		private void listvTR55Peaks_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Nothing to do when the selection has been cleared
			if (listvTR55Peaks == null || listvTR55Peaks.SelectedIndex < 0) return;

			//see if it can be calculated
			Compute_TR55_Peak();

			//Remove Warning in on the data entry grid when valid selection has been made...
			grpItemList.Header = "TR-55 Peak Flows";
			grpItemList.BorderThickness = new Thickness(1);
			grpItemList.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFD5DFE5");

			tb_input_PrecipitationDepth.IsEnabled = true;
			tb_input_DrainageArea.IsEnabled = true;
			cb_input_TimeofConcentration.IsEnabled = true;
			tb_input_Curve_Number.IsEnabled = true;
			cb_input_PeakInflow.IsEnabled = true;
			cb_input_PeakOutflow.IsEnabled = true;
			cb_input_PondAdjustment.IsEnabled = true;
			cb_input_DistributionType.IsEnabled = true;


		}

		/// <summary>
		/// Writes VolumeEstimate for the selected item from its InflowPeak, OutflowPeak,
		/// DrainageArea, RunoffDepth and DistributionType strings. Every rejected case stores an
		/// empty string rather than the null that DeleteOutput uses: null, empty, non-numeric, zero
		/// or negative peak, or outflow above inflow.
		/// </summary>
		public void Compute_Volume_Estimate()
		{
			if (SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].OutflowPeak == null || SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].InflowPeak == null)
			{
				SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].VolumeEstimate = "";
				return;
			}
			else
			{
				if (SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].OutflowPeak == "" || SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].InflowPeak == "")
				{
					SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].VolumeEstimate = "";
					return;
				}

				if (double.TryParse(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].OutflowPeak, out _) && double.TryParse(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].InflowPeak, out _))
				{
					// Rejecting a zero inflow here also keeps the OutflowPeak / InflowPeak ratio
					// below defined.
					if (Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].OutflowPeak) <= 0 || Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].InflowPeak) <= 0)
					{
						SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].VolumeEstimate = "";
						return;
					}
					else
					{
						// Outflow equal to inflow passes and gives a ratio of 1. With Type II
						// coefficients, W = 0.682 - 1.43 + 1.64 - 0.804 = 0.088.
						if (Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].OutflowPeak) > Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].InflowPeak))
						{
							SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].VolumeEstimate = "";
							return;
						}

						// If DistributionType matches none of the four cases, all four
						// coefficients stay 0, W is 0, and the stored estimate is zero.
						double A = 0, B = 0, C = 0, D = 0;

						switch (SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].DistributionType)
						{
							case "Type I":
							case "Type IA":
								A = 0.66;
								B = -1.76;
								C = 1.96;
								D = -0.73;
								break;

							case "Type II":
							case "Type III":
								A = 0.682;
								B = -1.43;
								C = 1.64;
								D = -0.804;
								break;
						}

						// W is a cubic in r = OutflowPeak / InflowPeak: W = A + B r + C r^2 + D
						// r^3. For Type II with r = 0.5, W = 0.682 - 0.715 + 0.41 - 0.1005 =
						// 0.2765.
						double W = A + B * (Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].OutflowPeak) / Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].InflowPeak)) + C * (Math.Pow((Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].OutflowPeak) / Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].InflowPeak)), 2)) + D * (Math.Pow((Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].OutflowPeak) / Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].InflowPeak)), 3));
						// DrainageArea and RunoffDepth are converted without a TryParse check.
						// When reached from Compute_TR55_Peak, DrainageArea has already passed
						// validation and RunoffDepth has just been written.
						double V = 53.33 * (Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].DrainageArea) / 640) * Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].RunoffDepth);

						// N3 formats with three decimals and the current culture's group
						// separators.
						SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].VolumeEstimate = (W * V).ToString("N3");

						return;

					}
				}
				else
				{
					SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].VolumeEstimate = "";
					return;
				}

			}

		}

		/// <summary>
		/// Validates the selected item, then computes runoff depth Q and peak discharge. Outputs
		/// are written only when all three range checks pass, and a failed range check clears them
		/// through DeleteOutput. If the first guard fails because a field is missing or
		/// non-numeric, the method returns without touching earlier outputs or the warning header.
		/// </summary>
		public void Compute_TR55_Peak()
		{
			// Get TR-55 Graphical Coefficients   [Precipitation Distribution Type][Pond Adjustment][I_a/P ratio]      Pond Adjustment:  1.0, 0.97, 0.87, 0.75, 0.72

			double[,] P_Type1 = { { 0.1,2.3055,-0.51429,-0.1175}, { 0.2,2.23537,-0.50387,-0.08929} , { 0.25,2.18219,-0.48488,-0.06589} , { 0.3,2.10624,-0.45695,-0.02835} , { 0.35,2.00303,-0.40769,0.01983} , { 0.4,1.87733,-0.32274,0.05754} , { 0.45,1.76312,-0.15644,0.00453} , { 0.5,1.67889,-0.0693,0} };
			// Each row of these tables is {Ia/P, C0, C1, C2}: ExtractCoefficient matches on column
			// 0 and reads column 1, 2 or 3. Rows must stay in ascending Ia/P order for its
			// interval search, and every table ends at 0.5.
			double[,] P_Type1A = { { 0.1,2.03250,-0.31583,-0.13748 }, { 0.2,1.91978,-0.28215,-0.07020 }, { 0.25,1.83842,-0.25543,-0.02597 }, {0.3,1.72657,-0.19826,0.02633}, {0.5,1.63417,-0.09100,0.00000} };
			double[,] P_Type2 = { { 0.1, 2.55323,-0.61512,-0.16403}, { 0.3, 2.46532,-0.62257,-0.11657 }, { 0.35, 2.41896,-0.61594,-0.08820 }, { 0.4, 2.36409,-0.59857,-0.05621 }, { 0.45, 2.29238,-0.57005,-0.02281 }, { 0.5, 2.20282,-0.51599,-0.01259 } };
			double[,] P_Type3 = { { 0.1,2.47317,-0.51848,-0.17083 }, { 0.3,2.39628,-0.51202,-0.13245 }, { 0.35,2.35477,-0.49735,-0.11985 }, { 0.4,2.30726,-0.46541,-0.11094 }, { 0.45,2.24876,-0.41314,-0.11508 }, { 0.5,2.17772,-0.36803,-0.09525 } };

			//Check to see if all data has been input
			if (SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].PondAdjustment != null && SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].PrecipitationDepth != null && SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].TimeofConcentration != null && SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].DrainageArea != null && SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].DistributionType != null && SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].CurveNumber != null &&
			   SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].PondAdjustment != "" && SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].PrecipitationDepth != "" && SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].TimeofConcentration != "" && SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].DrainageArea != "" && SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].DistributionType != ""
			   && SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].CurveNumber != "" && double.TryParse(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].PrecipitationDepth, out _) && double.TryParse(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].TimeofConcentration, out _) && double.TryParse(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].DrainageArea, out _) && double.TryParse(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].CurveNumber, out _)
			   )
			{
				//Check Curve Number, must be between 40-98
				if (Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].CurveNumber) < 40 || Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].CurveNumber) > 98)
				{
					// Each failing check paints the input group red and clears the outputs. Each
					// passing check resets the header, so a later failure overwrites an earlier
					// pass.
					grpInput_Data.Header = "User Input Data : Curve number must be between 40 and 98.";
					grpInput_Data.BorderThickness = new Thickness(2);
					grpInput_Data.BorderBrush = Brushes.Red;

					DeleteOutput();

					return;
				}
				else
				{
					grpInput_Data.Header = "User Input Data";
					grpInput_Data.BorderThickness = new Thickness(1);
					grpInput_Data.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFD5DFE5");
				}

				//Check to see if Tc is between 0.1 and 10.0 hours                
				if (Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].TimeofConcentration) < 0.1 || Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].TimeofConcentration) > 10)
				{
					grpInput_Data.Header = "User Input Data : Tc must be between 0.1 and 10 hours.";
					grpInput_Data.BorderThickness = new Thickness(2);
					grpInput_Data.BorderBrush = Brushes.Red;

					DeleteOutput();
					return;
				}
				else
				{
					grpInput_Data.Header = "User Input Data";
					grpInput_Data.BorderThickness = new Thickness(1);
					grpInput_Data.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFD5DFE5"); ;
				}

				//Compute I_a/P ratio with Curve number and Precipitation depth.
				double I_a = 0.2 * (((1000 / Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].CurveNumber)) - 10));
				// Example: CN 80 gives I_a = 0.2 * (1000/80 - 10) = 0.5, and a depth of 3 gives a
				// ratio of 0.5 / 3 ≈ 0.167. A zero depth makes the ratio infinite and a negative
				// one makes it negative, so both fail the next check.
				double I_aDivP_ind = I_a / Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].PrecipitationDepth);

				// Limiting the ratio to 0.1 through 0.5 keeps it inside the span of every
				// coefficient table, so ExtractCoefficient always finds a row or an interval.
				if (I_aDivP_ind < 0.1 || I_aDivP_ind > 0.5)
				{
					grpInput_Data.Header = "User Input Data : Warning Ia/P ratio must be between 0.1 and 0.5!";
					grpInput_Data.BorderThickness = new Thickness(2);
					grpInput_Data.BorderBrush = Brushes.Red;

					DeleteOutput();
					return;
				}
				else
				{
					grpInput_Data.Header = "User Input Data";
					grpInput_Data.BorderThickness = new Thickness(1);
					grpInput_Data.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFD5DFE5");
				}

				// The coefficients stay 0 if DistributionType matches no case, which makes q_u
				// equal 10^0 = 1. Fp stays 0 if PondAdjustment matches no case, which makes the
				// peak zero.
				double C0 = 0, C1 = 0, C2 = 0, Fp = 0;

				switch (SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].DistributionType)
				{
					case "Type I":
						C0 = ExtractCoefficient(P_Type1, I_aDivP_ind, 1);
						C1 = ExtractCoefficient(P_Type1, I_aDivP_ind, 2);
						C2 = ExtractCoefficient(P_Type1, I_aDivP_ind, 3);
						break;
					case "Type IA":
						C0 = ExtractCoefficient(P_Type1A, I_aDivP_ind, 1);
						C1 = ExtractCoefficient(P_Type1A, I_aDivP_ind, 2);
						C2 = ExtractCoefficient(P_Type1A, I_aDivP_ind, 3);
						break;
					case "Type II":
						// Example at ratio 0.167: it falls between rows 0.1 and 0.3, so C0 =
						// 2.55323 + (0.0667 / 0.2) * (2.46532 - 2.55323) ≈ 2.5239.
						C0 = ExtractCoefficient(P_Type2, I_aDivP_ind, 1);
						C1 = ExtractCoefficient(P_Type2, I_aDivP_ind, 2);
						C2 = ExtractCoefficient(P_Type2, I_aDivP_ind, 3);
						break;
					case "Type III":
						C0 = ExtractCoefficient(P_Type3, I_aDivP_ind, 1);
						C1 = ExtractCoefficient(P_Type3, I_aDivP_ind, 2);
						C2 = ExtractCoefficient(P_Type3, I_aDivP_ind, 3);
						break;
				}


				//pond adjustment factor
				switch (SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].PondAdjustment)
				{
					// PondAdjustment must equal one of these strings exactly, and Fp takes the F
					// value that string names.
					case "0% of DA, F = 1.0":
						Fp = 1;
						break;
					case "0.2% of DA, F = 0.97":
						Fp = 0.97;
						break;
					case "1.0% of DA, F = 0.87":
						Fp = 0.87;
						break;
					case "3.0% of DA, F = 0.75":
						Fp = 0.75;
						break;
					case "5.0% of DA, F = 0.72":
						Fp = 0.72;
						break;
				}

				// q_u = 10^(C0 + C1 log10 Tc + C2 (log10 Tc)^2). With Tc = 1 both log terms vanish
				// and q_u = 10^C0, about 334 for C0 = 2.5239.
				double q_u = Math.Pow(10, (C0 + C1 * Math.Log10(Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].TimeofConcentration)) + C2 * Math.Pow(Math.Log10(Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].TimeofConcentration)), 2)));
				// Runoff depth Q = (P - I_a)^2 / (P + 4 I_a); with P = 3 and I_a = 0.5 this is
				// 6.25 / 5 = 1.25.
				double Q = Math.Pow((Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].PrecipitationDepth) - I_a), 2) / (Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].PrecipitationDepth) + 4 * I_a);

				// Peak = q_u * (DrainageArea / 640) * Q * Fp. Continuing the example with
				// DrainageArea 640 and Fp 1 gives about 334 * 1 * 1.25 ≈ 418.
				double Peak_Discharge = q_u * (Convert.ToDouble(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].DrainageArea) / 640) * Q * Fp;

				SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].QPeak = Peak_Discharge.ToString("N3");
				SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].RunoffDepth = Q.ToString("N3");

				// RunoffDepth must be written before this call because the volume estimate reads
				// it back from the item.
				Compute_Volume_Estimate();

			}
		}


		/// <summary>
		/// Sets all three outputs to null, whereas Compute_Volume_Estimate writes an empty string
		/// for its own rejections. Requires a nonnegative SelectedIndex.
		/// </summary>
		public void DeleteOutput()
		{
			//Clear the computed output
			SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].RunoffDepth = null;
			SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].QPeak = null;
			SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex].VolumeEstimate = null;
		}

		/// <summary>
		/// Returns column CoefficientPosition for Ratio in one of three ways: an exact match on a
		/// row's column 0, linear interpolation between neighbouring rows, or the last row when
		/// Ratio is exactly 0.5. The loop stops one row short of the end so that i + 1 stays in
		/// range. A Ratio that fits no row or interval returns 0.
		/// </summary>
		public static double ExtractCoefficient(double[,] InputArray, double Ratio, int CoefficientPosition)
		{
			for (int i = 0; i < (InputArray.GetLength(0) - 1); i++)
			{
				//If ratio of I_a/P is within available list, extract values from corresponding distribution type
				if (Ratio == InputArray[i, 0])
				{
					return InputArray[i, CoefficientPosition];
				}

				// Linear Interpolation
				if (Ratio > InputArray[i, 0] && Ratio < InputArray[i + 1, 0])
				{
					Double X = linear(Ratio, InputArray[i, 0], InputArray[i + 1, 0], InputArray[i, CoefficientPosition], InputArray[i + 1, CoefficientPosition]);
					return X;
				}

				//Special condition for I_a/P == 0.5, bottom of the table.
				if (Ratio == 0.5)
				{
					return InputArray[InputArray.GetLength(0) - 1, CoefficientPosition];
				}
			}

			return 0;
		}

		/// <summary>
		/// Straight-line interpolation: x = 0.2 between (0.1, 2) and (0.3, 4) gives 2 + 0.1 * 2 /
		/// 0.2 = 3. Equal x0 and x1 would divide by zero, so the mean of y0 and y1 is returned
		/// instead.
		/// </summary>
		public static Double linear(double x, double x0, double x1, double y0, double y1)
		{
			if ((x1 - x0) == 0)
			{
				return (y0 + y1) / 2;
			}
			else
			{
				return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
			}
		}

		private void buttonAddTR55Peak_Click(object sender, RoutedEventArgs e)
		{
			TR55PeakClass tempTR55 = new TR55PeakClass();

			if (SQ2.UserProject.ListofTR55Peaks != null)
			{
				// Names use count + 1, so after removals a new name can repeat an existing one.
				tempTR55.Name = "TR-55 Peak #" + (SQ2.UserProject.ListofTR55Peaks.Count + 1).ToString();
			}
			else
			{
				tempTR55.Name = "TR-55 Peak #" + 1.ToString();
			}

			// Adding raises OnCollectionChanged, which subscribes the new item and marks changes.
			SQ2.UserProject.ListofTR55Peaks.Add(tempTR55);
			listvTR55Peaks.ItemsSource = SQ2.UserProject.ListofTR55Peaks;

			// Selecting the new last item raises SelectionChanged, which enables the inputs and
			// tries a computation on the empty item. The input guard fails, so nothing is written.
			listvTR55Peaks.SelectedIndex = SQ2.UserProject.ListofTR55Peaks.Count - 1;
		}

		private void btnCopy_Button_Click(object sender, RoutedEventArgs e)
		{
			if (listvTR55Peaks.SelectedIndex >= 0)
			{
				TR55PeakClass tempTR55 = ObjectExtensions.Copy<TR55PeakClass>(SQ2.UserProject.ListofTR55Peaks[listvTR55Peaks.SelectedIndex]);
				// The duplicate gets "-Copy" appended to its name. Selecting it by reference
				// raises SelectionChanged, which recomputes its outputs.
				tempTR55.Name = tempTR55.Name + "-Copy";
				SQ2.UserProject.ListofTR55Peaks.Add(tempTR55);
				listvTR55Peaks.SelectedItem = tempTR55;
			}
		}

		private void buttonRemoveTR55Peak_Click(object sender, RoutedEventArgs e)
		{
			if (listvTR55Peaks.SelectedIndex >= 0)
			{
				if (MessageBox.Show("Deletion cannot be undone. Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.No)
				{
					return; // do nothing         
				}
				int fc = listvTR55Peaks.SelectedIndex;
				// Removal raises OnCollectionChanged, which unhooks the item and marks changes.
				SQ2.UserProject.ListofTR55Peaks.Remove(SQ2.UserProject.ListofTR55Peaks[fc]);


			}
		}

		private static bool IsTextAllowed(string text)
		{
			 /*
				Allow only numerical, "." or "-" characters. 
                This functions prevents any non-numeric keyboard letter entries

			 */
			Regex regex = new Regex("[^0-9.-]+");
			// Checks only the newly typed characters: any character other than a digit, '.' or '-'
			// blocks the input. It does not check where those characters sit in the full text.
			return !regex.IsMatch(text);
		}

		/// <summary>
		/// A text-input filter. With a selection it cancels disallowed characters by setting
		/// Handled. Without one it disables every input and shows a warning, which
		/// listvTR55Peaks_SelectionChanged clears later.
		/// </summary>
		private void PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			//If no selection, disregard inputs, prevents crash if inputs are made into textboxes without valid selection
			System.Type t = System.Type.GetType(sender.GetType().AssemblyQualifiedName, false, true);

			if (listvTR55Peaks.SelectedIndex > -1)
			{
				e.Handled = !IsTextAllowed(e.Text);
			}
			else
			{
				//Disable the text inputs
				tb_input_PrecipitationDepth.IsEnabled = false;
				tb_input_DrainageArea.IsEnabled = false;
				cb_input_TimeofConcentration.IsEnabled = false;
				tb_input_Curve_Number.IsEnabled = false;
				cb_input_PeakInflow.IsEnabled = false;
				cb_input_PeakOutflow.IsEnabled = false;
				cb_input_PondAdjustment.IsEnabled = false;
				cb_input_DistributionType.IsEnabled = false;
				

				//Provide additional labels saying that this is the reason for the problem
				grpItemList.Header = "TR-55 Peak Flows : Must add and/or select item prior to data entry!";
				grpItemList.BorderThickness = new Thickness(2);
				grpItemList.BorderBrush = Brushes.Red;
			}
		}

		

		private void EditableText_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox EditableText = (TextBox)sender; // This will get a refernce to the TextBox

			//This is the EditableText textbox inside of the list
			var value = EditableText.Text;

			//Modify and Set TR-55 peak "Name"
			TR55PeakClass editedPeak = EditableText.DataContext as TR55PeakClass;
			// Only a TR55PeakClass data context is renamed; any other context leaves everything
			// unchanged.
			if (editedPeak != null)
			{
				editedPeak.Name = value;
			}
		}

		private void cb_input_PeakInflow_KeyUp(object sender, KeyEventArgs e)
		{

		}

		private void Event_KeyDown(System.Object sender, System.Windows.Input.KeyEventArgs e)
		{

			// Only Enter triggers a recompute; other keys pass through untouched.
			if (e.Key != Key.Return)
				return;

			// Compute_TR55_Peak indexes the list with SelectedIndex, so it cannot run with no
			// selection.
			if (listvTR55Peaks.SelectedIndex < 0)
				return;

			// Recompute peaks
			Compute_TR55_Peak();
			//Done, so set handled
			e.Handled = true;

		}
		/// <summary>
		/// Raised when a binding writes a new value into an item's property, so each edit
		/// recomputes the selected peak. Compute_TR55_Peak itself does not check the selection
		/// index.
		/// </summary>
		private void Event_SourceUpdated(System.Object sender, System.Windows.Data.DataTransferEventArgs e)
		{
			// Flag the project as having unsaved changes
			SQ2.UserProject.GHValue.ChangesMade = true;

			// Recompute peaks
			Compute_TR55_Peak();
		}
		/// <summary>
		/// Recomputes only the volume, using the QPeak and RunoffDepth already stored on the item.
		/// </summary>
		private void Event_SourceUpdatedVolumeEstimate(System.Object sender, System.Windows.Data.DataTransferEventArgs e)
		{
			// Flag the project as having unsaved changes
			SQ2.UserProject.GHValue.ChangesMade = true;

			// Recompute volume estimate
			Compute_Volume_Estimate();
		}
		private void Event_ComboPeak_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox SelectionCombo = (ComboBox)sender;
			int temp_index = SelectionCombo.SelectedIndex;

			System.Diagnostics.Debug.WriteLine(SelectionCombo.SelectedIndex.ToString());

			if (temp_index > -1)
			{
				// The combo's items are ListofTR55Peaks, so temp_index names a peak in that list
				// and the box shows that peak's QPeak.
				SelectionCombo.Text = SQ2.UserProject.ListofTR55Peaks[temp_index].QPeak;
			}

		}

		private void cb_input_PeakInflow_DropDownOpened(object sender, EventArgs e)
		{
			// The text is set twice. TrimEnd removes every trailing copy of the appended space, so
			// the result is the earlier text without trailing spaces.
			cb_input_PeakInflow.Text = cb_input_PeakInflow.Text + " ";
			cb_input_PeakInflow.Text = cb_input_PeakInflow.Text.TrimEnd(cb_input_PeakInflow.Text[cb_input_PeakInflow.Text.Length - 1]);
		}

		private void cb_input_PeakOutflow_DropDownOpened(object sender, EventArgs e)
		{
			cb_input_PeakOutflow.Text = cb_input_PeakOutflow.Text + " ";
			cb_input_PeakOutflow.Text = cb_input_PeakOutflow.Text.TrimEnd(cb_input_PeakOutflow.Text[cb_input_PeakOutflow.Text.Length - 1]);

		}

		private void cb_input_TimeofConcentration_DropDownOpened(object sender, EventArgs e)
		{
			cb_input_TimeofConcentration.Text = cb_input_TimeofConcentration.Text + " ";
			cb_input_TimeofConcentration.Text = cb_input_TimeofConcentration.Text.TrimEnd(cb_input_TimeofConcentration.Text[cb_input_TimeofConcentration.Text.Length - 1]);
		}

		private void ComboBox_OnLoaded(System.Object sender, System.Windows.RoutedEventArgs e)
		{
			// Looks up the template's editable text box by name. It always targets
			// cb_input_TimeofConcentration, whichever combo raised the event.
			TextBox textBox = (TextBox)cb_input_TimeofConcentration.Template.FindName("PART_EditableTextBox", cb_input_TimeofConcentration);
			if (textBox != null)
			{
				Border border = (Border)textBox.Parent;
				// Give the editable text area a light yellow background
				border.Background = Brushes.LightYellow;
			}
		}

		private void cb_input_PondAdjustment_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{

		}

		private void tb_units_EstimatedVolume_KeyUp(object sender, KeyEventArgs e)
		{

		}
		private void Move_Up_Button_Click(object sender, RoutedEventArgs e)
		{
			int selectedIndex = listvTR55Peaks.SelectedIndex;
			// Index 0 cannot move up. RemoveAt and Insert keep the same object, and the selection
			// is reset to its new position.
			if (selectedIndex > 0)
			{
				TR55PeakClass selectedItem = SQ2.UserProject.ListofTR55Peaks[selectedIndex];
				SQ2.UserProject.ListofTR55Peaks.RemoveAt(selectedIndex);
				SQ2.UserProject.ListofTR55Peaks.Insert(selectedIndex - 1, selectedItem);
				listvTR55Peaks.SelectedIndex = selectedIndex - 1;
			}
		}

		private void Move_Down_Button_Click(object sender, RoutedEventArgs e)
		{
			int selectedIndex = listvTR55Peaks.SelectedIndex;
			// The last item cannot move down, and -1 means no selection.
			if (selectedIndex >= 0 && selectedIndex + 1 < SQ2.UserProject.ListofTR55Peaks.Count)
			{
				TR55PeakClass selectedItem = SQ2.UserProject.ListofTR55Peaks[selectedIndex];
				SQ2.UserProject.ListofTR55Peaks.RemoveAt(selectedIndex);
				SQ2.UserProject.ListofTR55Peaks.Insert(selectedIndex + 1, selectedItem);
				listvTR55Peaks.SelectedIndex = selectedIndex + 1;
			}
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Window window = (Window)sender;
			// Activating the owner hands focus back to the window that opened this one.
			if (window.Owner != null)
			{
				window.Owner.Activate();
			}
		}



	}


}
