/*
 * Checks whether a value, given either as a number or as numeric text, lies inside the inclusive
 * range min to max, and shows the result on the window. Out of range, the group box gets a red
 * 2-pixel border and a red message naming the limits. In range, it gets a 1-pixel grey-blue border
 * and its normal black caption. The group labelled "Outfall Pipe" shows its text in
 * txtOutfallPipe, while every other group gets a new TextBlock as its header. Returns true only
 * for an in-range value.
 */
using System;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace StormQ2_Dev2
{
	/// <summary>
	/// Interaction logic for OutletStructure.xaml
	/// </summary>
	public partial class OutletStructure : Window
	{
		/// <summary>
		/// normalTextString is both the caption restored on success and the key that picks the
		/// target: only the exact text "Outfall Pipe" routes to txtOutfallPipe. The caption
		/// argument appears only inside the error message.
		/// </summary>
		public bool IsValid(object Expression, GroupBox groupBox, string normalTextString, string caption, double min, double max)
		{
			TextBlock textBlockHeader = new TextBlock();
			// Null and DateTime inputs return false without changing any styling.
			if (Expression == null || Expression is DateTime)
				return false;
			if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
			{
				// Both bounds are inclusive. With min 0 and max 10, the value 10 passes and 10.5
				// fails, showing "Error : 0.000 < Depth <= 10.000" when caption is "Depth".
				if ((Convert.ToDouble(Expression) < min || Convert.ToDouble(Expression) > max))
				{
					if (normalTextString == "Outfall Pipe")
					{
						txtOutfallPipe.Text = "Error : " + min.ToString("N3") + " < " + caption + " <= " + max.ToString("N3");
						txtOutfallPipe.Foreground = System.Windows.Media.Brushes.Red;
						groupBox.BorderThickness = new Thickness(2);
						groupBox.BorderBrush = System.Windows.Media.Brushes.Red;
					}
					else
					{
						textBlockHeader.Text = "Error : " + min.ToString("N3") + " < " + caption + " <= " + max.ToString("N3");
						textBlockHeader.Foreground = System.Windows.Media.Brushes.Red;
						groupBox.Header = textBlockHeader;
						groupBox.BorderThickness = new Thickness(2);
						groupBox.BorderBrush = System.Windows.Media.Brushes.Red;
					}
					return false;
				}
				else
				{
					if (normalTextString == "Outfall Pipe")
					{
						double.Parse(Expression.ToString());
						txtOutfallPipe.Text = normalTextString;
						txtOutfallPipe.Foreground = System.Windows.Media.Brushes.Black;
						groupBox.BorderThickness = new Thickness(1);
						// Restores the thin grey-blue default border that replaces the red error
						// styling.
						groupBox.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFD5DFE5"));
					}
					else
					{
						double.Parse(Expression.ToString());
						textBlockHeader.Text = normalTextString;
						textBlockHeader.Foreground = System.Windows.Media.Brushes.Black;
						groupBox.Header = textBlockHeader;
						groupBox.BorderThickness = new Thickness(1);
						groupBox.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFD5DFE5"));
					}
					return true;
				}


			}
			else
				try
				{
					double doubleParse = 0.0;
					// Only strings are parsed. Other types, such as byte or char, fall through to
					// the final return false.
					if (Expression is string)
					{
						// double.Parse uses the current culture. Text it cannot read throws, the
						// empty catch absorbs it, and the method returns false with the previous
						// styling left in place.
						doubleParse = double.Parse(Expression as string);
						if ((doubleParse < min || doubleParse > max))
						{
							if (normalTextString == "Outfall Pipe")
							{
								txtOutfallPipe.Text = "Error : " + min.ToString("N3") + " < " + caption + " <= " + max.ToString("N3");
								txtOutfallPipe.Foreground = System.Windows.Media.Brushes.Red;
								groupBox.BorderThickness = new Thickness(2);
								groupBox.BorderBrush = System.Windows.Media.Brushes.Red;
							}
							else
							{
								textBlockHeader.Text = "Error : " + min.ToString("N3") + " < " + caption + " <= " + max.ToString("N3");
								textBlockHeader.Foreground = System.Windows.Media.Brushes.Red;
								groupBox.Header = textBlockHeader;
								groupBox.BorderThickness = new Thickness(2);
								groupBox.BorderBrush = System.Windows.Media.Brushes.Red;
							}
							return false;
						}
						else
						{
							if (normalTextString == "Outfall Pipe")
							{
								double.Parse(Expression.ToString());
								txtOutfallPipe.Text = normalTextString;
								txtOutfallPipe.Foreground = System.Windows.Media.Brushes.Black;
								groupBox.BorderThickness = new Thickness(1);
								groupBox.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFD5DFE5"));
							}
							else
							{
								double.Parse(Expression.ToString());
								textBlockHeader.Text = normalTextString;
								textBlockHeader.Foreground = System.Windows.Media.Brushes.Black;
								groupBox.Header = textBlockHeader;
								groupBox.BorderThickness = new Thickness(1);
								groupBox.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFD5DFE5"));
							}
							return true;
						}
					}

				}
				catch
				{
				}
			return false;

		}
	}
}
