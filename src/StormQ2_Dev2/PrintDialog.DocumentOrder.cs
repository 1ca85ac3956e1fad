/*
 * Builds the PDF report for the print dialog with MigraDoc. PrintPDF checks that the target path
 * can be opened for writing, asks CreateDocument for a document, writes a DDL copy of it, renders
 * it while reporting progress, and then saves the result. CreateDocument adds an optional cover
 * and a shared footer, then walks the module names from getDocumentOrder. For each module whose
 * item-order method finds at least one checked item, it calls DefineHeader and that module's
 * Define...Form method. The component-order methods turn each module's checked components into
 * names in a fixed sequence, and the item-order methods turn checked project items into ascending
 * indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.IO;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.Rendering;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using Syncfusion.Data;
using System.ComponentModel;
using System.Reflection;
using StormQ2_Dev2.Utilities;


namespace StormQ2_Dev2
{
    /// <summary>
    /// Print dialog: component and item order, the PDF document, its header and its cover.
    /// </summary>
    public partial class PrintDialog : Window
    {
        #region get component order methods

        /// <summary>
        /// Returns the checked hydrograph components, always in the sequence details, plots,
        /// tables, whatever their order in ComponentList. First throws InvalidOperationException
        /// when a name is absent, so the list must hold an entry for each of the three names. With
        /// only plots and tables checked the result is ["Hydrograph Plot(s)", "Hydrograph
        /// Table(s)"], and with none checked it is an empty array.
        /// </summary>
        private string[] getHydrographComponentOrder()
        {
            // An untyped ArrayList collects the names, and ToArray(typeof(string)) at the end
            // produces the string[] that the cast returns.
            System.Collections.ArrayList list = new System.Collections.ArrayList();

            if (HydrographPrintSettings.ComponentList.First(item => item.ComponentName == "Hydrograph Details").IsSelected == true)
            {
                list.Add("Hydrograph Details");
            }

            if (HydrographPrintSettings.ComponentList.First(item => item.ComponentName == "Hydrograph Plot(s)").IsSelected == true)
            {
                list.Add("Hydrograph Plot(s)");
            }

            if (HydrographPrintSettings.ComponentList.First(item => item.ComponentName == "Hydrograph Table(s)").IsSelected == true)
            {
                list.Add("Hydrograph Table(s)");
            }

            return (string[])list.ToArray(typeof(string));
        }

        /// <summary>
        /// The combination module follows the same pattern: checked names come out as inflow table,
        /// combined plot, combined table, and each of the three names must exist for First to
        /// succeed.
        /// </summary>
        private string[] getHydrographCombinationComponentOrder()
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();

            if (HydrographCombinationPrintSettings.ComponentList.First(item => item.ComponentName == "Inflow Hydrograph Table").IsSelected)
            {
                list.Add("Inflow Hydrograph Table");
            }

            if (HydrographCombinationPrintSettings.ComponentList.First(item => item.ComponentName == "Combined Hydrograph Plot").IsSelected)
            {
                list.Add("Combined Hydrograph Plot");
            }

            if (HydrographCombinationPrintSettings.ComponentList.First(item => item.ComponentName == "Combined Hydrograph Table").IsSelected)
            {
                list.Add("Combined Hydrograph Table");
            }

            return (string[])list.ToArray(typeof(string));
        }

        /// <summary>
        /// Routing details, routed plot and routed table are returned in that order, each only when
        /// its entry is selected, so the printed sequence is fixed here and not by the list.
        /// </summary>
        private string[] getRoutedHydrographComponentOrder()
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();

            if (RoutedHydrographPrintSettings.ComponentList.First(item => item.ComponentName == "Routing Details").IsSelected)
            {
                list.Add("Routing Details");
            }

            if (RoutedHydrographPrintSettings.ComponentList.First(item => item.ComponentName == "Routed Hydrograph Plot").IsSelected)
            {
                list.Add("Routed Hydrograph Plot");
            }

            if (RoutedHydrographPrintSettings.ComponentList.First(item => item.ComponentName == "Routed Hydrograph Table").IsSelected)
            {
                list.Add("Routed Hydrograph Table");
            }


            return (string[])list.ToArray(typeof(string));
        }

        /// <summary>
        /// Four elevation/storage components are checked from user input data down to the final
        /// plot. For example, if only the two final items are checked, the result is the table
        /// followed by the plot.
        /// </summary>
        private string[] getElevationStorageComponentOrder()
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();

            if (StorageElevationPrintSettings.ComponentList.First(item => item.ComponentName == "Component User Input Data").IsSelected)
            {
                list.Add("Component User Input Data");
            }

            if (StorageElevationPrintSettings.ComponentList.First(item => item.ComponentName == "Component Data Table").IsSelected)
            {
                list.Add("Component Data Table");
            }

            if (StorageElevationPrintSettings.ComponentList.First(item => item.ComponentName == "Final Elevation/Storage Table").IsSelected)
            {
                list.Add("Final Elevation/Storage Table");
            }

            if (StorageElevationPrintSettings.ComponentList.First(item => item.ComponentName == "Final Elevation/Storage Plot").IsSelected)
            {
                list.Add("Final Elevation/Storage Plot");
            }

            return (string[])list.ToArray(typeof(string));
        }

        /// <summary>
        /// All eight outlet structure components are tested in the order written below, and that
        /// order becomes the order of the returned names. Every one of the eight names must be
        /// present in ComponentList, or First throws.
        /// </summary>
        private string[] getOutletStructureComponentOrder()
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();

            if (OutletStructurePrintSettings.ComponentList.First(item => item.ComponentName == "Rating Curve Parameters").IsSelected)
            {
                list.Add("Rating Curve Parameters");
            }

            if (OutletStructurePrintSettings.ComponentList.First(item => item.ComponentName == "Rating Curve Stage Input Data").IsSelected)
            {
                list.Add("Rating Curve Stage Input Data");
            }

            if (OutletStructurePrintSettings.ComponentList.First(item => item.ComponentName == "Elevation Discharge Plot").IsSelected)
            {
                list.Add("Elevation Discharge Plot");
            }

            if (OutletStructurePrintSettings.ComponentList.First(item => item.ComponentName == "Elevation Discharge Table").IsSelected)
            {
                list.Add("Elevation Discharge Table");
            }

            if (OutletStructurePrintSettings.ComponentList.First(item => item.ComponentName == "Expanded Elevation Discharge Table").IsSelected)
            {
                list.Add("Expanded Elevation Discharge Table");
            }

            if (OutletStructurePrintSettings.ComponentList.First(item => item.ComponentName == "Outfall Pipe Data").IsSelected)
            {
                list.Add("Outfall Pipe Data");
            }

            if (OutletStructurePrintSettings.ComponentList.First(item => item.ComponentName == "Tailwater Conditions").IsSelected)
            {
                list.Add("Tailwater Conditions");
            }

            if (OutletStructurePrintSettings.ComponentList.First(item => item.ComponentName == "Reservoir Routing").IsSelected)
            {
                list.Add("Reservoir Routing");
            }

            return (string[])list.ToArray(typeof(string));
        }

        #endregion

        #region get item order methods

        /// <summary>
        /// Collects, in ascending order, the indices of rainfall distributions whose matching
        /// rainfallStormList entry is selected. The loop bound is the project's distribution count
        /// and the settings list is read at the same index, so that list must be at least as long.
        /// For three storms with the first and third checked the result is [0, 2]. CreateDocument
        /// tests only its Length.
        /// </summary>
        private int[] getRainfallStormOrder()
        {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

            for (int i = 0; i < SQ2.UserProject.RainfallDistributions.Count; i++)
            {
                if (RainfallPrintSettings.rainfallStormList[i].IsSelected)
                {
                    list.Add(i);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Indices into ListofHydrographs whose hydrographList entry is checked. An empty project
        /// list yields an empty array, and the hydrograph module is then left out of the PDF.
        /// </summary>
        private int[] getHydrographItemOrder()
        {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

            for (int i = 0; i < SQ2.UserProject.ListofHydrographs.Count; i++)
            {
                if (HydrographPrintSettings.hydrographList[i].IsSelected)
                {
                    list.Add(i);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// The same index scan pairs ListofTR55Peaks with TR55List by position. For example, with
        /// two peaks and only the second checked it returns [1].
        /// </summary>
        private int[] getTR55ItemOrder()
        {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

            for (int i = 0; i < SQ2.UserProject.ListofTR55Peaks.Count; i++)
            {
                if (TR55PrintSettings.TR55List[i].IsSelected)
                {
                    list.Add(i);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Travel times are paired with travelTimeList at the same index. The result is non-empty
        /// only if at least one entry is selected.
        /// </summary>
        private int[] getTravelTimeItemOrder()
        {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

            for (int i = 0; i < SQ2.UserProject.ListofTravelTimes.Count; i++)
            {
                if (TravelTimePrintSettings.travelTimeList[i].IsSelected)
                {
                    list.Add(i);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Channel routings are matched by position to routedHydrographList. The length of the
        /// result decides whether the routed hydrograph module is printed.
        /// </summary>
        private int[] getRoutedHydrographItemOrder()
        {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

            for (int i = 0; i < SQ2.UserProject.ListofChannelRoutings.Count; i++)
            {
                if (RoutedHydrographPrintSettings.routedHydrographList[i].IsSelected)
                {
                    list.Add(i);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Energy balances are paired with EnergyBalanceList by index, in the same ascending scan
        /// as the other item-order methods.
        /// </summary>
        private int[] getEnergyBalanceItemOrder()
        {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

            for (int i = 0; i < SQ2.UserProject.ListofEnergyBalances.Count; i++)
            {
                if (EnergyBalancePrintSettings.EnergyBalanceList[i].IsSelected)
                {
                    list.Add(i);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Elevation/storage items are matched by position to StorageElevationList. The project
        /// count bounds the loop.
        /// </summary>
        private int[] getStorageElevationItemOrder()
        {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

            for (int i = 0; i < SQ2.UserProject.ListofElevationStorages.Count; i++)
            {
                if (StorageElevationPrintSettings.StorageElevationList[i].IsSelected)
                {
                    list.Add(i);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Combined hydrographs are paired with HydrographCombinationList by index. Only selected
        /// positions are kept.
        /// </summary>
        private int[] getHydrographCombinationItemOrder()
        {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

            for (int i = 0; i < SQ2.UserProject.ListofCombinedHydrographs.Count; i++)
            {
                if (HydrographCombinationPrintSettings.HydrographCombinationList[i].IsSelected)
                {
                    list.Add(i);
                }
            }

            return list.ToArray();
        }

        private int[] getModifiedRationalItemOrder()
        {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();


            return list.ToArray();
        }

        /// <summary>
        /// Circular pipe designs are matched by position to CircularPipeList, and the indices are
        /// returned in ascending order.
        /// </summary>
        private int[] getCircularPipeItemOrder()
        {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

            for (int i = 0; i < SQ2.UserProject.ListofCircularPipeDesigns.Count; i++)
            {
                if (CircularPipePrintSettings.CircularPipeList[i].IsSelected)
                {
                    list.Add(i);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Swale designs are paired with SwaleDesignList at the same index.
        /// </summary>
        private int[] getSwaleDesignItemOrder()
        {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

            for (int i = 0; i < SQ2.UserProject.ListofSwaleDesigns.Count; i++)
            {
                if (SwaleDesignPrintSettings.SwaleDesignList[i].IsSelected)
                {
                    list.Add(i);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Outlet structures are paired with OutletStructureList by position. A non-empty result
        /// lets the outlet module print.
        /// </summary>
        private int[] getOutletStructureItemOrder()
        {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

            for (int i = 0; i < SQ2.UserProject.ListofOutletStructures.Count; i++)
            {
                if (OutletStructurePrintSettings.OutletStructureList[i].IsSelected)
                {
                    list.Add(i);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Discharge peaks are matched by index to PeakDischargeList.
        /// </summary>
        private int[] getPeakDischargeItemOrder()
        {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

            for (int i = 0; i < SQ2.UserProject.ListofDischargePeaks.Count; i++)
            {
                if (PeakDischargePrintSettings.PeakDischargeList[i].IsSelected)
                {
                    list.Add(i);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Curve number weightings are paired with CurveNumberWeightingList at the same index.
        /// </summary>
        private int[] getCurveNumberWeightingItemOrder()
        {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

            for (int i = 0; i < SQ2.UserProject.ListofWeightings.Count; i++)
            {
                if (CurveNumberWeightingPrintSettings.CurveNumberWeightingList[i].IsSelected)
                {
                    list.Add(i);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Volume estimations are matched by position to VolumeEstimationList. This is the last
        /// module tested in CreateDocument's loop.
        /// </summary>
        private int[] getVolumeEstimationItemOrder()
        {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

            for (int i = 0; i < SQ2.UserProject.ListofVolumeEstimations.Count; i++)
            {
                if (VolumeEstimationPrintSettings.VolumeEstimationList[i].IsSelected)
                {
                    list.Add(i);
                }
            }

            return list.ToArray();
        }

        #endregion

        #region printing methods


        /// <summary>
        /// Defines if file is locked used by other application.
        /// </summary>
        /// <param name="file">File to check.</param>
        /// <returns>True if file is locked.</returns>
        protected virtual bool IsFileLocked(FileInfo file)
        {
            // The probe opens the path with write access and FileMode.Create. An IOException from
            // that open, such as a sharing violation while another program holds the file, is
            // reported as locked.
            FileStream stream = null;

            try
            {
                stream = new FileStream(file.FullName, FileMode.Create, FileAccess.Write);
            }
            catch (IOException)
            {
                //the file is unavailable because it is: 
                //still being written to
                //or being processed by another thread
                return true;
            }
            finally
            {
                // Closing the probe stream here lets the later Save open the same path again.
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }


        private void PrintPDF(String filename)
        {

            FileInfo myFileInfo = new FileInfo(filename);

            // Check if file is locked
            if (IsFileLocked(myFileInfo) == true)
            {
                // Returns before any document is built, so nothing is rendered or saved for a path
                // that is in use.
                MessageBox.Show("The file you are attempting to save to is already\r\n in use. Please close the file and try again.", "File is locked...", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Create a document
            Document document = CreateDocument();

            try
            {
                String PROGRAM_DATA_DIRECTORY = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Storm QC");
                // The DDL copy is written to a fixed name in the common application data "Storm
                // QC" folder, created if missing. A failure here is only reported, and the PDF is
                // still rendered.
                System.IO.Directory.CreateDirectory(PROGRAM_DATA_DIRECTORY);
                MigraDocCore.DocumentObjectModel.IO.DdlWriter.WriteToFile(document, PROGRAM_DATA_DIRECTORY + "\\MigraDoc.mdddl");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Non-fatal errors were encountered during printing.\r\nPlease perform a screen capture of the following detailed error\r\ninformation and forward to support@vendor.example:" + System.Environment.NewLine + System.Environment.NewLine + ex.ToString());
            }

            // Create a renderer for PDF that uses Unicode font encoding
            PdfDocumentRenderer pdfRenderer = new PdfDocumentRenderer(true);
            // pf.Title is changed before each phase, first to rendering here and then to saving
            // below.
            pf.Title = "Rendering .PDF file...";
            try
            {
                pdfRenderer.Document = document;

                // The handler is attached before RenderDocument so that page-preparation progress
                // reaches OnPrepareDocumentProgress while the render runs.
                pdfRenderer.DocumentRenderer.PrepareDocumentProgress += OnPrepareDocumentProgress;
                pdfRenderer.RenderDocument();
            }
            catch (Exception ex)
            {
                // A render failure is shown and swallowed, and execution still moves on to the
                // save step.
                MessageBox.Show("Non-fatal errors were encountered during printing. Please perform a screen capture of the following detailed error information and forward to support@vendor.example:" + System.Environment.NewLine + System.Environment.NewLine + ex.ToString());
            }

            pf.Title = "Saving .PDF file...";
            try
            {
                // With a student license, the PDF is saved under the chosen name plus "temp"
                // (report.pdf becomes report.pdftemp) and WaterMarkPDF receives the chosen name.
                // Otherwise the PDF is saved directly to that name and Process.Start is called on
                // it.
                if (Globals.StudentLicense == true)
                {
                    pdfRenderer.PdfDocument.Save(filename + "temp");
                    WaterMarkPDF(filename);
                }
                else
                {
                    pdfRenderer.PdfDocument.Save(filename);
                    System.Diagnostics.Process.Start(filename);
                }
                // pf is hidden on both the success path and the failure path of the save.
                pf.Hide();
            }
            catch (Exception)
            {
                pf.Hide();
                // Any exception from the save block shows this same in-use message, including one
                // from WaterMarkPDF or Process.Start.
                MessageBox.Show("The file you are attempting to save to is already\r\n in use. Please close the file and try again.");
            }
        }


        private void OnPrepareDocumentProgress(object sender, DocumentRenderer.PrepareDocumentProgressEventArgs e)
        {
            // Computes an integer percentage, truncated toward zero: Value 37 of Maximum 150 gives
            // 3700 / 150 = 24. Multiplying before dividing keeps the fraction, because dividing
            // first would give 0 until the last step.
            int value = e.Value * 100 / e.Maximum;
            // The bar is set only when the new percentage differs from lastPercentHack.
            if (value != lastPercentHack)
            {
                pf.pbProgress.Value = value;

                // Queues an empty action at ApplicationIdle priority and waits for it. The
                // dispatcher first runs its pending higher-priority work, including repainting the
                // new bar value, before rendering continues.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();
            }
        }

        // Create the document
        private Document CreateDocument()
        {
            Document document = new Document();

            // Module names in print order. Each name is compared against the fixed strings in the
            // loop below, and a name that matches none of them adds nothing.
            String[] documentOrder = getDocumentOrder();

            // Project name, description and company are written into the PDF metadata as title,
            // subject and author.
            document.Info.Title = SQ2.UserProject.ProjectInformation.ProjectName;
            document.Info.Subject = SQ2.UserProject.ProjectInformation.ProjectDescription;
            document.Info.Author = SQ2.UserProject.ProjectInformation.CompanyName;

            DefineStyles(document);

            Section section = new Section();
            section.PageSetup.PageFormat = PageFormat.Letter;

            // The cover is added only when printing all or project data, and only if at least one
            // of project name, company, description or project number is non-null and non-empty.
            // It is added before section1, so it comes first in the document.
            if (chkPrintAll.IsChecked == true || chkProjectData.IsChecked == true)
            {
                if (((SQ2.UserProject.ProjectInformation.ProjectName != null) && (SQ2.UserProject.ProjectInformation.ProjectName != "")) || ((SQ2.UserProject.ProjectInformation.CompanyName != null) && (SQ2.UserProject.ProjectInformation.CompanyName != "")) || ((SQ2.UserProject.ProjectInformation.ProjectDescription != null) && (SQ2.UserProject.ProjectInformation.ProjectDescription != "")) || ((SQ2.UserProject.ProjectInformation.ProjectNumber != null) && (SQ2.UserProject.ProjectInformation.ProjectNumber != "")))
                {
                    DefineCover(document);
                }
            }

            // section1 carries the footer and, through DefineHeader with index 0, the header of
            // the first printed module.
            Section section1 = document.AddSection();

            // Create footer
            Paragraph paragraph = section1.Footers.Primary.AddParagraph("Storm QC");
            // Footer layout: "Storm QC", a tab, the print date, a tab, then "Page n of m" with
            // both numbers bold. The numbers come from page and page-count fields filled at render
            // time.
            paragraph.AddTab();
            paragraph.AddDateField("M/dd/yyyy");
            paragraph.AddTab();
            paragraph.AddText("Page ");
            paragraph.AddFormattedText("", TextFormat.Bold).AddPageField();
            paragraph.AddText(" of ");
            paragraph.AddFormattedText("", TextFormat.Bold).AddNumPagesField();

            // j counts the modules actually emitted, not positions in documentOrder. Only the
            // first emitted module gets index 0 and writes into section1.
            int j = 0;
            pf.Title = "Creating .PDF file...";
            for (int i = 0; i < documentOrder.Length; i++)
            {
                // Progress is the share of names already visited. At i = 3 of 12 names the bar
                // reads 3.0 / 12.0 * 100 = 25, and it does not reach 100 inside this loop.
                pf.pbProgress.Value = (Convert.ToDouble(i) / Convert.ToDouble(documentOrder.Length) * 100);

                // This is the same idle-priority wait as in OnPrepareDocumentProgress, so the bar
                // repaints between modules.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(delegate { })).Wait();

                if (documentOrder[i] == "Rainfall")
                {
                    // A module prints only if at least one of its items is checked. Otherwise
                    // neither header nor form is added and j is unchanged, so a later module can
                    // still be the one that gets index 0.
                    if (getRainfallStormOrder().Length > 0)
                    {
                        DefineHeader(document, "Rainfall Module", j);
                        DefineRainfallForm(document);
                        j += 1;
                    }
                }

                if (documentOrder[i] == "Hydrograph")
                {
                    if (getHydrographItemOrder().Length > 0)
                    {
                        DefineHeader(document, "Hydrograph Module", j);
                        DefineHydrographForm(document);
                        j += 1;
                    }
                }

                if (documentOrder[i] == "TR55 Peak Flow")
                {
                    if (getTR55ItemOrder().Length > 0)
                    {
                        DefineHeader(document, "TR55 Peak Flow Module", j);
                        DefineTR55PeakFlowForm(document);
                        j += 1;
                    }
                }

                if (documentOrder[i] == "Travel Time")
                {
                    if (getTravelTimeItemOrder().Length > 0)
                    {
                        DefineHeader(document, "Travel Time Module", j);
                        DefineTravelTimeForm(document);
                        j += 1;
                    }
                }

                if (documentOrder[i] == "Routed Hydrograph")
                {
                    if (getRoutedHydrographItemOrder().Length > 0)
                    {
                        DefineHeader(document, "Routed Hydrograph Module", j);
                        DefineRoutedHydrographForm(document);
                        j += 1;
                    }
                }

                if (documentOrder[i] == "Energy Balance")
                {
                    if (getEnergyBalanceItemOrder().Length > 0)
                    {
                        // The header text can differ from the order name: "Energy Balance" prints
                        // as "VA Energy Balance Calculator".
                        DefineHeader(document, "VA Energy Balance Calculator", j);
                        DefineEnergyBalanceForm(document);
                        j += 1;
                    }
                }

                if (documentOrder[i] == "Storage Elevation")
                {
                    if (getStorageElevationItemOrder().Length > 0)
                    {
                        DefineHeader(document, "Elevation/Storage Module", j);
                        DefineStorageElevationForm(document);
                        j += 1;
                    }
                }

                if (documentOrder[i] == "Hydrograph Combination")
                {
                    if (getHydrographCombinationItemOrder().Length > 0)
                    {
                        DefineHeader(document, "Hydrograph Combination Module", j);
                        DefineHydrographCombinationForm(document);
                        j += 1;
                    }
                }

                if (documentOrder[i] == "Circular Pipe")
                {
                    if (getCircularPipeItemOrder().Length > 0)
                    {
                        // "Circular Pipe" prints under "Pipe Design Utility", and "Outlet
                        // Structure" below prints under "Outlet Structures".
                        DefineHeader(document, "Pipe Design Utility", j);
                        DefineCircularPipeForm(document);
                        j += 1;
                    }
                }

                if (documentOrder[i] == "Swale Design")
                {
                    if (getSwaleDesignItemOrder().Length > 0)
                    {
                        DefineHeader(document, "Swale Design Utility", j);
                        DefineSwaleDesignForm(document);
                        j += 1;
                    }
                }

                if (documentOrder[i] == "Outlet Structure")
                {
                    if (getOutletStructureItemOrder().Length > 0)
                    {
                        DefineHeader(document, "Outlet Structures", j);
                        DefineOutletStructureForm(document);
                        j += 1;
                    }
                }

                if (documentOrder[i] == "Peak Discharge")
                {
                    if (getPeakDischargeItemOrder().Length > 0)
                    {
                        // "Peak Discharge" prints under "Peak Flow Methods Module".
                        DefineHeader(document, "Peak Flow Methods Module", j);
                        DefinePeakDischargeForm(document);
                        j += 1;
                    }
                }

                if (documentOrder[i] == "Curve Number Weighting")
                {
                    if (getCurveNumberWeightingItemOrder().Length > 0)
                    {
                        DefineHeader(document, "Curve Number Weighting Module", j);
                        DefineCurveNumberWeightingForm(document);
                        j += 1;
                    }
                }

                if (documentOrder[i] == "Volume Estimation")
                {
                    if (getVolumeEstimationItemOrder().Length > 0)
                    {
                        DefineHeader(document, "Volume Estimation Module", j);
                        DefineVolumeEstimationForm(document);
                        j += 1;
                    }
                }

            }

            return document;
        }

        /// <summary>
        /// Writes the line "company, tab, project, tab, module" into a primary header. Index 0
        /// writes into the document's current last section, while any other index first appends a
        /// new section, so each later module gets its own section and header. Null company or
        /// project names become empty strings so the tabs still line up. An exception is shown in a
        /// message box and swallowed, so CreateDocument's loop continues.
        /// </summary>
        private static void DefineHeader(Document document, String module, int index)
        {
            try
            {
                // Create header in section[1]
                String company = "";
                if (SQ2.UserProject.ProjectInformation.CompanyName != null)
                    company = SQ2.UserProject.ProjectInformation.CompanyName;
                String project = "";
                if (SQ2.UserProject.ProjectInformation.ProjectName != null)
                    project = SQ2.UserProject.ProjectInformation.ProjectName;


                Section lastSection = document.LastSection;
                lastSection.PageSetup.PageFormat = PageFormat.Letter;

                HeaderFooter header = lastSection.Headers.Primary;
                // With Rainfall at j = 0 the header goes into section1. Hydrograph then arrives
                // with j = 1, so a new section is added and its header receives the text.
                if (index != 0)
                {
                    document.AddSection();
                    header = document.LastSection.Headers.Primary;
                }

                Paragraph paragraph = header.AddParagraph(company);
                paragraph.AddTab();
                paragraph.AddText(project);
                paragraph.AddTab();
                paragraph.AddText(module);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Non-fatal errors were encountered during printing. Please perform a screen capture of the following detailed error information and forward to support@vendor.example:" + System.Environment.NewLine + System.Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Adds a separate Letter section for the cover, with its paragraphs stacked by SpaceBefore
        /// and SpaceAfter. When a line is left out, spaceOffset adds extra space before the next
        /// printed line.
        /// </summary>
        public static void DefineCover(MigraDocCore.DocumentObjectModel.Document document)
        {
            Section section = document.AddSection();
            section.PageSetup.PageFormat = PageFormat.Letter;

            // This empty centred paragraph only contributes its 3cm of space after, which pushes
            // the rest of the cover down.
            Paragraph paragraph = section.AddParagraph();
            paragraph.Format.SpaceAfter = "3cm";
            paragraph.Format.Alignment = ParagraphAlignment.Center;

            double spaceOffset = 0;

            // Only null is tested here, so an empty project name still gets the 36pt paragraph
            // with its 4cm and 7cm spacing.
            if (SQ2.UserProject.ProjectInformation.ProjectName != null)
            {
                // Text
                Paragraph paragraph1 = section.AddParagraph(SQ2.UserProject.ProjectInformation.ProjectName);
                paragraph1.Format.Font.Size = 36;
                paragraph1.Format.SpaceBefore = "4cm";
                paragraph1.Format.SpaceAfter = "7cm";
                paragraph1.Format.Alignment = ParagraphAlignment.Center;
            }
            else
            {
                // Without a name, 11.5cm is added to the date's space before, giving 0.5 + 11.5 =
                // 12cm.
                spaceOffset = 11.5;
            }

            Paragraph paragraph2 = section.AddParagraph("Date: ");
            paragraph2.Format.Font.Size = 14;
            paragraph2.AddDateField("M/dd/yyyy");
            paragraph2.Format.SpaceBefore = ((0.5 + spaceOffset).ToString() + "cm");
            paragraph2.Format.SpaceAfter = "0.25cm";
            paragraph2.Format.Alignment = ParagraphAlignment.Center;

            // Resetting here keeps the missing-name offset from also being added to the company
            // line.
            spaceOffset = 0;
            // The project number must be both non-null and non-empty, unlike the name, company and
            // description checks.
            if (SQ2.UserProject.ProjectInformation.ProjectNumber != null && SQ2.UserProject.ProjectInformation.ProjectNumber != "")
            {
                Paragraph paragraph3 = section.AddParagraph("Project Number: " + SQ2.UserProject.ProjectInformation.ProjectNumber);
                paragraph3.Format.Font.Size = 14;
                paragraph3.Format.SpaceBefore = "0.25cm";
                paragraph3.Format.SpaceAfter = "3cm";
                paragraph3.Format.Alignment = ParagraphAlignment.Center;
            }
            else
            {
                // If the number is missing, the company line gets 0.25 + 3.47 = 3.72cm before it.
                spaceOffset = 3.47;
            }

            if (SQ2.UserProject.ProjectInformation.CompanyName != null)
            {
                Paragraph paragraph4 = section.AddParagraph(SQ2.UserProject.ProjectInformation.CompanyName);
                paragraph4.Format.Font.Size = 16;
                paragraph4.Format.Font.Bold = true;
                paragraph4.Format.SpaceBefore = ((0.25 + spaceOffset).ToString() + "cm");
                paragraph4.Format.SpaceAfter = "0.5cm";
                paragraph4.Format.Alignment = ParagraphAlignment.Center;

                // Clearing the offset after the company line keeps it from also being applied to
                // the description.
                spaceOffset = 0;
            }

            if (SQ2.UserProject.ProjectInformation.ProjectDescription != null)
            {
                Paragraph paragraph5 = section.AddParagraph(SQ2.UserProject.ProjectInformation.ProjectDescription);
                paragraph5.Format.Alignment = ParagraphAlignment.Center;
                // If both the number and the company line were left out, the 3.47 offset lands
                // here, giving 0.1 + 3.47 = 3.57cm. Otherwise this spacing is 0.1cm.
                paragraph5.Format.SpaceBefore = ((0.1 + spaceOffset).ToString() + "cm");
            }
        }
        #endregion
    }
}
