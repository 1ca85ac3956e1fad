/*
 * Handles part of the print dialog: ticking the print-all box hides every partial-data selection
 * group, and WaterMarkPDF stamps a watermark onto a rendered PDF and opens it. WaterMarkPDF
 * expects a companion file named like the target plus the suffix "temp". It copies that file over
 * the target, draws the watermark into the copy and deletes the temp file. Closing the dialog also
 * calls pf.Close(). The handlers share no state except the window's named controls.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.IO;
using System.Windows.Controls;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.Rendering;
using PdfSharpCore.Pdf.IO;
using PdfSharpCore.Pdf;
using PdfSharpCore.Drawing;
using System.ComponentModel;
using System.Windows.Interop;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for PrintDialog.xaml
    /// </summary>
    public partial class PrintDialog : Window
    {
        #region "ChkPrintAll_Checked. Clear all selected Data Group Box"
        /// <summary>
        /// Hides rather than collapses each group box, so the layout keeps their space. Each null
        /// check lets the handler skip a box that is not yet assigned. Any exception is swallowed,
        /// so a failure partway leaves the remaining boxes visible.
        /// </summary>
        private void ChkPrintAll_Checked(object sender, RoutedEventArgs e)
        {
            try
            {

                if (grpRainfallPartialData != null)
                {
                    grpRainfallPartialData.Visibility = Visibility.Hidden;
                }
                if (grpHydrographPartialData != null)
                {
                    grpHydrographPartialData.Visibility = Visibility.Hidden;
                }
                if (grpTravelTimePartialData != null)
                {
                    grpTravelTimePartialData.Visibility = Visibility.Hidden;
                }
                if (grpRoutedHydrographPartialData != null)
                {
                    grpRoutedHydrographPartialData.Visibility = Visibility.Hidden;
                }
                if (grpEnergyBalancePartialData != null)
                {
                    grpEnergyBalancePartialData.Visibility = Visibility.Hidden;
                }
                if (grpStorageElevationPartialData != null)
                {
                    grpStorageElevationPartialData.Visibility = Visibility.Hidden;
                }
                if (grpHydrographCombinationPartialData != null)
                {
                    grpHydrographCombinationPartialData.Visibility = Visibility.Hidden;
                }
                if (grpCircularPipePartialData != null)
                {
                    grpCircularPipePartialData.Visibility = Visibility.Hidden;
                }
                if (grpSwaleDesignPartialData != null)
                {
                    grpSwaleDesignPartialData.Visibility = Visibility.Hidden;
                }
                if (grpOutletStructurePartialData != null)
                {
                    grpOutletStructurePartialData.Visibility = Visibility.Hidden;
                }
                if (grpPeakDischargePartialData != null)
                {
                    grpPeakDischargePartialData.Visibility = Visibility.Hidden;
                }
                if (grpCurveNumberWeightingPartialData != null)
                {
                    grpCurveNumberWeightingPartialData.Visibility = Visibility.Hidden;
                }
                if (grpVolumeEstimationPartialData != null)
                {
                    grpVolumeEstimationPartialData.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region "WaterMarkPDF. Water mark Integarted"
        /// <summary>
        /// The target path is overwritten from sourceFileName + "temp", so that temp file must
        /// already exist. If it is missing or locked, File.Copy throws and the method fails before
        /// any drawing.
        /// </summary>
        public void WaterMarkPDF(string sourceFileName)
        {
            try
            {
                string watermark = "Storm QC Student Version Software";
                int fontSize = 12;
                string destinationFileName = sourceFileName;
                File.Copy(sourceFileName + "temp", destinationFileName, true);
                // Clears only the read-only bit and keeps every other attribute, so the later Save
                // can overwrite the file.
                File.SetAttributes(destinationFileName, File.GetAttributes(destinationFileName) & ~FileAttributes.ReadOnly);
                PdfSharpCore.Pdf.PdfDocument doc = PdfSharpCore.Pdf.IO.PdfReader.Open(destinationFileName);
                // Raises the file to PDF 1.4 or later, the first version that supports the
                // transparency used by the watermark brush.
                if (doc.Version < 14)
                    doc.Version = 14;
                XFont font = new XFont("Arial", fontSize, XFontStyle.Bold);
                for (int pageIndex = 0; pageIndex < doc.Pages.Count; pageIndex++)
                {
                    // Get the PDF page to modify
                    PdfPage pdfPage = doc.Pages[pageIndex];
                    // Get an XGraphics object for drawing above the existing content
                    XGraphics gfx = XGraphics.FromPdfPage(pdfPage, XGraphicsPdfPageOptions.Append);
                    // The text is measured once per page and reused to centre each copy. For
                    // example, a 612-point-wide page and a 200-point-wide string give x = (612 -
                    // 200) / 2 = 206.
                    XSize size = gfx.MeasureString(watermark, font);
                    XStringFormat format = new XStringFormat();
                    format.Alignment = XStringAlignment.Near;
                    format.LineAlignment = XLineAlignment.Near;
                    // An alpha of 50 out of 255 makes the text mostly transparent, so the page
                    // content shows through.
                    XBrush brush = new XSolidBrush(XColor.FromArgb(50, 75, 0, 130));
                    // The first copy sits one text height below the top edge. The next line places
                    // the second copy two text heights above the bottom edge.
                    gfx.DrawString(watermark, font, brush, new XPoint((pdfPage.Width - size.Width) / 2, size.Height), format);
                    gfx.DrawString(watermark, font, brush, new XPoint((pdfPage.Width - size.Width) / 2, pdfPage.Height - 2 * size.Height), format);
                    // Translating to the centre, rotating by 270 degrees and translating back
                    // rotates the drawing about the page centre, not about its corner.
                    gfx.TranslateTransform(pdfPage.Width / 2, pdfPage.Height / 2);
                    gfx.RotateTransform(270);
                    gfx.TranslateTransform(-pdfPage.Width / 2, -pdfPage.Height / 2);
                    // This third copy is drawn in the rotated frame, so it runs along the page
                    // instead of across it.
                    gfx.DrawString(watermark, font, brush, new XPoint((pdfPage.Width - size.Width) / 2, pdfPage.Height - 9 * size.Height), format);
                }
                doc.Save(destinationFileName);
                // The temp file is deleted only after a successful save, so a failure leaves it in
                // place.
                File.Delete(sourceFileName + "temp");
                // Opens the watermarked file with the application registered for its type.
                System.Diagnostics.Process.Start(destinationFileName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region "Window_closing"
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The closing is not cancelled here, so the dialog always finishes closing after this
            // call.
            pf.Close();
        }
        #endregion

        #region TransferEvents
        /// <summary>
        /// Because the field is static, every PrintDialog instance shares one value. It starts at
        /// -1.
        /// </summary>
        private static int lastPercentHack = -1;
        #endregion
    }
}
