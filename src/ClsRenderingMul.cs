/*
 * Turns one XML statement file into a filled copy of an Excel template through Excel COM interop,
 * then saves the copy as an .xlsx beside the XML. The entry method walks the root's direct
 * children once. General and Part A data go straight into fixed cells. Part B report, holder and
 * control-person data are gathered into string grids and written to their sheets in bulk only
 * after the walk ends. Repeating holder items such as names, TINs and addresses go to the '-Mlt'
 * sheets, one row per occurrence, each tagged with the report serial last read. Whether the run
 * succeeds or fails, the workbook is closed and its Excel process ended.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Interop.Excel;
using Application = Microsoft.Office.Interop.Excel.Application;

namespace XmlToExcel
{
    /// <summary>
    /// Holds one public rendering entry point, a public process-ending helper and static parsing
    /// helpers. Each parsing helper fills either a worksheet range or a caller-owned string grid at
    /// column positions fixed by its switch, so the grids are passed through parameters rather than
    /// held in fields.
    /// </summary>
    class ClsRenderingMul
    {
        static int maxCounterMulti = 0;
        static int maxCounterMultiLegal = 0;
        static int maxCounterMultiCP = 0;

        /// <summary>
        /// Win32 call that returns, through its out parameter, the id of the process that created a
        /// window; ExcelKiller uses it to map the Excel main window handle to a process.
        /// </summary>
        [DllImport("user32.dll")]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        /// <summary>
        /// Takes the path of the XML file. The output path is that path with its extension changed
        /// to .xlsx, so data.xml in some folder yields data.xlsx in the same folder. Errors
        /// anywhere, including those rethrown by the helpers, end in an error message box rather
        /// than reaching the caller.
        /// </summary>
        public void XmlToExcelRendering(string XMLfile)
        {
            maxCounterMulti = 0;
            maxCounterMultiLegal = 0;
            maxCounterMultiCP = 0;
            // Declared outside the try so the finally block can close and release whatever was
            // created before a failure; either may still be null when the finally block runs.
            Application excelApp = null;
            Workbook wb = null;

            try
            {
                // The template lives under the application base directory, in the folder named by
                // the Path app setting followed by a 1001 subfolder. The pieces are joined without
                // separators, so the setting's value has to end with a path separator for the
                // result to be a valid path.
                string strPath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationManager.AppSettings["Path"] + @"1001\FORM16B Rendering.xlsx";

                // Starts a separate Excel instance owned by this call; the finally block ends its
                // process whether or not the rendering succeeds.
                excelApp = new Application();
                // Opens the template writable (ReadOnly false) without updating external links
                // (UpdateLinks 0) and with the read-only recommendation ignored. The template on
                // disk is not changed by the edits below, because the result is saved under a new
                // name and the workbook is then closed without saving.
                wb = excelApp.Workbooks.Open(strPath, 0, false, 5, "", "", true, XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);

                // Each sheet is fetched by its exact tab name. A name missing from the template
                // fails here, before the XML is read, and the failure goes to the error box.
                Worksheet WsGI = wb.Sheets["GenInfo"] as Worksheet;
                Worksheet WsPA = wb.Sheets["Part A"] as Worksheet;
                Worksheet WsPBA = wb.Sheets["Part B Account"] as Worksheet;
                Worksheet WsPBID = wb.Sheets["PART-B Individual Details"] as Worksheet;
                Worksheet WsPBIDMul = wb.Sheets["PART-B Individual Details-Mlt"] as Worksheet;
                Worksheet WsPBLD = wb.Sheets["PART-B Legal Entity Details"] as Worksheet;
                Worksheet WsPBLDMul = wb.Sheets["PART-B Legal Entity Details-Mlt"] as Worksheet;
                Worksheet WsPBCD = wb.Sheets["PART-B Control Person Dtls"] as Worksheet;
                Worksheet WsPBCDMul = wb.Sheets["PART-B Control Person Dtls-Mlt"] as Worksheet;

                // The whole XML is loaded into memory. All matching below compares local names
                // only, so a namespace on the elements does not affect which branch is taken.
                XDocument xMLDoc = XDocument.Load(XMLfile);

                // DescendantsAndSelf().Elements() yields every element below the root exactly
                // once, at any depth. Each count sizes the first dimension of a grid, so it is an
                // upper bound on the rows the walk fills. An element with one of these names found
                // outside the place the walk reads it still adds a row, which stays null.
                int iPartB = (from d in xMLDoc.Root.DescendantsAndSelf().Elements() where d.Name.LocalName == "PartBReportDetails" select d).Count();
                int iIndividualDtls = (from d in xMLDoc.Root.DescendantsAndSelf().Elements() where d.Name.LocalName == "IndividualDtls" select d).Count();
                int iLegalEntityDtls = (from d in xMLDoc.Root.DescendantsAndSelf().Elements() where d.Name.LocalName == "LegalEntityDtls" select d).Count();
                int iControlPersonDtls = (from d in xMLDoc.Root.DescendantsAndSelf().Elements() where d.Name.LocalName == "ControlPersonDtls" select d).Count();


                // Next free row in each grid that holds one row per item. After the walk each
                // counter also equals the number of rows filled, which sizes the write ranges
                // below.
                int iPartBNo = 0;
                int iPartBIDNo = 0;
                int iPartBLDNo = 0;
                int iPartBCDNo = 0;


                // Column layout of the account grid: 0-1 from ReportSpec, 2-12 from AccountDtls,
                // 13-24 from BranchDtls and 25-31 from AccountSummDtls, 32 columns in all. The
                // three holder summary grids use column 0 for the report serial and 1-18 for
                // helper data, 19 columns.
                string[,] lstPartBAD = new string[iPartB, 32];
                string[,] lstPartBID = new string[iIndividualDtls, 19];
                // The '-Mlt' grids have a fixed capacity of 100000 rows, matching the ranges
                // written later. A file whose repeating items need more rows raises an index error
                // that ends the run. Their widths of 28, 16 and 28 fit the column sets their
                // helpers use.
                string[,] lstPartBIDMulti = new string[100000, 28];
                string[,] lstPartBLD = new string[iLegalEntityDtls, 19];
                string[,] lstPartBLDMulti = new string[100000, 16];
                string[,] lstPartBCD = new string[iControlPersonDtls, 19];
                string[,] lstPartBCDMulti = new string[100000, 28];

                // Report serial last read from a ReportSpec. It is not reset between reports, so
                // holder and control-person rows take whatever serial was seen most recently in
                // document order. A holder placed before its report's ReportSpec gets the previous
                // report's serial, or the empty string for the first report. Because it starts
                // empty rather than null, rows written before any ReportSpec still count as filled
                // in the Mlt grids.
                string strAccountSlNo = string.Empty;

                // Only the root's direct children are dispatched. A known element nested anywhere
                // else is not rendered, and unknown names fall through the switch untouched.
                foreach (XElement xele in xMLDoc.Root.Elements())
                {
                    switch (xele.Name.LocalName)
                    {
                        case "CreationInfo":
                            // The three header sections write to their sheets immediately, each
                            // into its own fixed range, so their position among the root's
                            // children does not matter.
                            CreationInfo(WsGI, xele);
                            break;
                        case "Form_Details":
                            Form_Details(WsGI, xele);
                            break;
                        case "PartAStatementDetails":
                            PartAStatementDetails(WsPA, xele);
                            break;
                        case "PartBReportDetails":
                            // Each PartBReportDetails element is one row of the account grid, at
                            // index iPartBNo. The index moves on only after all its children are
                            // handled, so every section helper for this report writes to the same
                            // row.
                            foreach (XElement xele1 in xele.Elements())
                            {
                                switch (xele1.Name.LocalName)
                                {
                                    case "ReportSpec":
                                        foreach (XElement xele1a in xele1.Elements())
                                        {
                                            // ReportSlNo fills column 0 and also becomes the
                                            // serial stamped on the holder rows that follow;
                                            // OriginalRptSlNo fills column 1.
                                            if (xele1a.Name.LocalName == "ReportSlNo")
                                            {
                                                lstPartBAD[iPartBNo, 0] = xele1a.Value;
                                                strAccountSlNo = xele1a.Value;
                                            }
                                            else if (xele1a.Name.LocalName == "OriginalRptSlNo")
                                            {
                                                lstPartBAD[iPartBNo, 1] = xele1a.Value;
                                            }
                                        }
                                        break;
                                    case "AccountDtls":
                                        // These three helpers each own a separate column block of
                                        // the same row, so their order among the report's children
                                        // does not matter. A section repeated within one report
                                        // overwrites the values of the earlier one.
                                        PartBAccountDtls(lstPartBAD, iPartBNo, xele1);
                                        break;
                                    case "BranchDtls":
                                        PartBBranchDtls(lstPartBAD, iPartBNo, xele1);
                                        break;
                                    case "AccountSummDtls":
                                        PartBAccountSummDtls(lstPartBAD, iPartBNo, xele1);
                                        break;
                                    case "AccountHolder":
                                        {
                                            // An AccountHolder may hold several IndividualDtls and
                                            // LegalEntityDtls children. Each one takes a new row
                                            // in its summary grid and appends zero or more rows to
                                            // its '-Mlt' grid.
                                            foreach (XElement xele1a in xele1.Elements())
                                            {
                                                if (xele1a.Name.LocalName == "IndividualDtls")
                                                {

                                                    // Column 0 links the holder row to its report, and
                                                    // the helper then fills columns 1-18 of the same
                                                    // row. The row counter is raised only after both the
                                                    // summary helper and the Mlt helper have run.
                                                    lstPartBID[iPartBIDNo, 0] = strAccountSlNo;
                                                    PartBIndividualDtls(iPartBIDNo, lstPartBID, xele1a);
                                                    // The Mlt helper finds its own starting row by
                                                    // scanning the grid, so it needs no counter from
                                                    // this method.
                                                    PartBIndividualDtlsMulti(lstPartBIDMulti, xele1a, strAccountSlNo);
                                                    iPartBIDNo++;

                                                }
                                                else if (xele1a.Name.LocalName == "LegalEntityDtls")
                                                {
                                                    // Same pattern as the individual branch, writing
                                                    // into the legal-entity grids.
                                                    lstPartBLD[iPartBLDNo, 0] = strAccountSlNo;
                                                    PartBLegalEntityDtls(iPartBLDNo, lstPartBLD, xele1a);
                                                    PartBLegalEntityDtlsMulti(lstPartBLDMulti, xele1a, strAccountSlNo);
                                                    iPartBLDNo++;
                                                }
                                            }
                                        }
                                        break;
                                    case "ControlPersonDtls":
                                        {
                                            // ControlPersonDtls sits directly under
                                            // PartBReportDetails, not under AccountHolder. Each
                                            // such element takes one row, tagged with the current
                                            // serial.
                                            lstPartBCD[iPartBCDNo, 0] = strAccountSlNo;
                                            PartBControlPersonDtls(iPartBCDNo, lstPartBCD, xele1);
                                            PartBControlPersonDtlsMulti(lstPartBCDMulti, xele1, strAccountSlNo);
                                            iPartBCDNo++;
                                        }
                                        break;
                                }
                            }
                            // Raised once per PartBReportDetails, even for one with no children,
                            // so such an element still takes an all-empty row in the account grid.
                            iPartBNo++;
                            break;
                    }

                }

                //Inserting Data

                Range NewRng, NewRngIDMult, NewRngLDMult, NewRngLD, NewRngCP, NewRngCPDMult;
                // Rows 1–5 of the template sit above the data. With 3 reports the range is A6:AF8,
                // matching 32 columns. The range is sized by the rows actually filled rather than
                // the array length, so only the top rows of the array are written. With no rows
                // the range would turn round onto the header row, so a sheet is written only when
                // it has rows.
                NewRng = WsPBA.Range["A6", "AF" + (5 + iPartBNo)];
                if (iPartBNo > 0)
                    NewRng.Value2 = lstPartBAD;


                // The holder sheets keep four header rows, so their data starts at row 5. With two
                // individuals the range is A5:S6, and S is the 19th column, matching the grid
                // width. The guard has the same reason as the one on the account sheet.
                NewRng = WsPBID.Range["A5", "S" + (4 + iPartBIDNo)];
                if (iPartBIDNo > 0)
                    NewRng.Value2 = lstPartBID;

                // A5:AB100004 is exactly 100000 rows by 28 columns, so the whole block goes to the
                // sheet in one assignment.
                NewRngIDMult = WsPBIDMul.Range["A5", "AB" + 100004];
                NewRngIDMult.Value2 = lstPartBIDMulti;

                // Same sizing as the individual sheet: three legal entities give A5:S7.
                NewRngLD = WsPBLD.Range["A5", "S" + (4 + iPartBLDNo)];
                if (iPartBLDNo > 0)
                    NewRngLD.Value2 = lstPartBLD;

                // P is the 16th column, matching the legal-entity Mlt width. Like the other Mlt
                // writes this one is unconditional, so every row past the filled ones is written
                // as empty cells.
                NewRngLDMult = WsPBLDMul.Range["A5", "P" + 100004];
                NewRngLDMult.Value2 = lstPartBLDMulti;

                // Same sizing again: two control persons give A5:S6.
                NewRngCP = WsPBCD.Range["A5", "S" + (4 + iPartBCDNo)];
                if (iPartBCDNo > 0)
                    NewRngCP.Value2 = lstPartBCD;

                // AB is the 28th column, the width of the control-person Mlt grid.
                NewRngCPDMult = WsPBCDMul.Range["A5", "AB" + 100004];
                NewRngCPDMult.Value2 = lstPartBCDMulti;

                //Inserting Data

                string strXMLPath = Path.ChangeExtension(XMLfile, ".xlsx");
                // Any file already at the output path is removed first, so SaveAs writes a new
                // file instead of meeting an existing one. If the delete fails, for example
                // because that file is open, the exception goes to the catch and nothing is saved.
                if (File.Exists(strXMLPath))
                    File.Delete(strXMLPath);

                // AddToMru is false and the access mode is left unchanged. After SaveAs the open
                // workbook is the new file, so closing it later leaves the template untouched.
                wb.SaveAs(strXMLPath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, false, Type.Missing, Type.Missing, Type.Missing);

                // Shown only when every step above, the save included, has completed.
                MessageBox.Show("XML rendered successfully", "Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                // Any failure, from opening the template through parsing and saving, is reported
                // here with its message, inner exception and stack trace joined by ' | '. The
                // method then returns normally, so a caller cannot tell success from failure by an
                // exception.
                MessageBox.Show("Error:- " + ex.Message + " | " + ex.InnerException + " | " + ex.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Cleanup runs on both paths. Close(false) discards unsaved changes, so after a
                // failed run the template on disk is unchanged.
                if (wb != null)
                {
                    wb.Close(false, Type.Missing, Type.Missing);
                    if (Marshal.IsComObject(wb))
                        Marshal.ReleaseComObject(wb);
                    wb = null;
                }
                // ExcelKiller reads the instance's window handle, so it has to run before excelApp
                // is released and set to null below.
                if (excelApp != null)
                {
                    ExcelKiller(excelApp);
                }
                if (excelApp != null)
                {
                    if (Marshal.IsComObject(excelApp))
                        Marshal.ReleaseComObject(excelApp);
                    excelApp = null;
                }

                // A forced collection lets the runtime finalise interop wrappers still held, such
                // as the sheet and range objects taken above, which this method does not release
                // one by one.
                GC.Collect();
            }
        }
        /// <summary>
        /// Fills columns 1-18 of one row of the control-person grid; column 0 is set by the caller.
        /// CtrlPersonType goes to column 1 and the children of CtrlPersonTypeDtl go to 2-18. Other
        /// children of CtrlPersonTypeDtl, including Name, Nationality, CountryOfRes, TIN and
        /// Address, fall to the default case and are left to the Mlt helper.
        /// </summary>
        static void PartBControlPersonDtls(int iPartBNo, string[,] lstPartBCD, XElement XelPartB)
        {
            try
            {
                foreach (XElement xele in XelPartB.Elements())
                {
                    switch (xele.Name.LocalName)
                    {
                        case "CtrlPersonType":
                            lstPartBCD[iPartBNo, 1] = xele.Value;
                            break;
                        case "CtrlPersonTypeDtl":
                            foreach (XElement xele1 in xele.Elements())
                            {
                                switch (xele1.Name.LocalName)
                                {
                                    case "CustomerID":
                                        lstPartBCD[iPartBNo, 2] = xele1.Value;
                                        break;
                                    case "FathersName":
                                        lstPartBCD[iPartBNo, 3] = xele1.Value;
                                        break;
                                    case "SpouseName":
                                        lstPartBCD[iPartBNo, 4] = xele1.Value;
                                        break;
                                    case "Gender":
                                        lstPartBCD[iPartBNo, 5] = xele1.Value;
                                        break;
                                    case "PAN":
                                        lstPartBCD[iPartBNo, 6] = xele1.Value;
                                        break;
                                    case "AadhaarNum":
                                        lstPartBCD[iPartBNo, 7] = xele1.Value;
                                        break;
                                    case "IdentificationType":
                                        lstPartBCD[iPartBNo, 8] = xele1.Value;
                                        break;
                                    case "IdentificationNum":
                                        lstPartBCD[iPartBNo, 9] = xele1.Value;
                                        break;
                                    case "OccupationType":
                                        lstPartBCD[iPartBNo, 10] = xele1.Value;
                                        break;
                                    case "Occupation":
                                        lstPartBCD[iPartBNo, 11] = xele1.Value;
                                        break;
                                    case "DOB":
                                        lstPartBCD[iPartBNo, 12] = xele1.Value;
                                        break;
                                    // PlaceOfBirth sits directly under BirthInfo, while
                                    // CountryOfBirth and FormerCountryName sit one level lower
                                    // inside CountryInfo. Other names at either level are skipped.
                                    case "BirthInfo":
                                        foreach (XElement xele2 in xele1.Elements())
                                        {
                                            if (xele2.Name.LocalName == "PlaceOfBirth")
                                                lstPartBCD[iPartBNo, 13] = xele2.Value;

                                            else if (xele2.Name.LocalName == "CountryInfo")
                                            {
                                                foreach (XElement xele3 in xele2.Elements())
                                                {
                                                    if (xele3.Name.LocalName == "CountryOfBirth")
                                                        lstPartBCD[iPartBNo, 14] = xele3.Value;
                                                    else if (xele3.Name.LocalName == "FormerCountryName")
                                                        lstPartBCD[iPartBNo, 15] = xele3.Value;
                                                }

                                            }
                                        }
                                        break;
                                    // Only the first child of PrimaryContactNo is looked at. If it
                                    // is PhoneNo, its own STDcode and PhoneNo children are joined
                                    // with a hyphen, so STDcode 022 with PhoneNo 2345678 gives
                                    // 022-2345678. If it is MobileNo, its text is taken whole. A
                                    // PhoneNo lacking either child makes First() throw, which ends
                                    // the run, and an empty PrimaryContactNo leaves the cell
                                    // empty.
                                    case "PrimaryContactNo":
                                        if (xele1.HasElements)
                                        {
                                            if (xele1.Elements().First().Name.LocalName == "PhoneNo")
                                                lstPartBCD[iPartBNo, 16] = xele1.Elements().First().
                                                    Elements().Where(a => a.Name.LocalName == "STDcode").First().Value
                                            + "-" +
                                            xele1.Elements().First().Elements().Where(a => a.Name.LocalName == "PhoneNo").First().Value;
                                            else if (xele1.Elements().First().Name.LocalName == "MobileNo")
                                                lstPartBCD[iPartBNo, 16] = xele1.Elements().First().Value;
                                        }
                                        break;
                                    // Same rule as PrimaryContactNo, written to column 17.
                                    case "OtherContactNo":
                                        if (xele1.HasElements)
                                        {
                                            if (xele1.Elements().First().Name.LocalName == "PhoneNo")
                                                lstPartBCD[iPartBNo, 17] = xele1.Elements().First().
                                                    Elements().Where(a => a.Name.LocalName == "STDcode").First().Value
                                            + "-" +
                                            xele1.Elements().First().Elements().Where(a => a.Name.LocalName == "PhoneNo").First().Value;
                                            else if (xele1.Elements().First().Name.LocalName == "MobileNo")
                                                lstPartBCD[iPartBNo, 17] = xele1.Elements().First().Value;
                                        }
                                        break;
                                    case "Remarks":
                                        lstPartBCD[iPartBNo, 18] = xele1.Value;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrown to the rendering method, whose catch shows it in the error box.
                throw ex;
            }
        }
        /// <summary>
        /// Fills columns 1-18 of one legal-entity row from the element's direct children; column 0
        /// is set by the caller. Repeating items such as CountryOfRes, TIN and Address fall to the
        /// default case and are left to the Mlt helper.
        /// </summary>
        static void PartBLegalEntityDtls(int iPartBNo, string[,] lstPartBLD, XElement XelPartB)
        {
            try
            {
                foreach (XElement xele in XelPartB.Elements())
                {
                    switch (xele.Name.LocalName)
                    {
                        // Value joins all text inside the element, so if Name had nested elements
                        // their text would arrive run together in one cell.
                        case "Name":
                            lstPartBLD[iPartBNo, 1] = xele.Value;
                            break;
                        case "NameType":
                            lstPartBLD[iPartBNo, 2] = xele.Value;
                            break;
                        case "CustomerID":
                            lstPartBLD[iPartBNo, 3] = xele.Value;
                            break;
                        case "HolderTypeUS":
                            lstPartBLD[iPartBNo, 4] = xele.Value;
                            break;
                        case "HolderTypeOthrs":
                            lstPartBLD[iPartBNo, 5] = xele.Value;
                            break;
                        case "ConstitutionType":
                            lstPartBLD[iPartBNo, 6] = xele.Value;
                            break;
                        case "DateOfIncorp":
                            lstPartBLD[iPartBNo, 7] = xele.Value;
                            break;
                        case "NatureOfBussiness":
                            lstPartBLD[iPartBNo, 8] = xele.Value;
                            break;
                        case "Code":
                            lstPartBLD[iPartBNo, 9] = xele.Value;
                            break;
                        case "PAN":
                            lstPartBLD[iPartBNo, 10] = xele.Value;
                            break;
                        case "IdentificationType":
                            lstPartBLD[iPartBNo, 11] = xele.Value;
                            break;
                        case "IdentificationNum":
                            lstPartBLD[iPartBNo, 12] = xele.Value;
                            break;
                        case "IdentifyCountry":
                            lstPartBLD[iPartBNo, 13] = xele.Value;
                            break;
                        case "IncorpPlace":
                            lstPartBLD[iPartBNo, 14] = xele.Value;
                            break;
                        case "IncorpCountry":
                            lstPartBLD[iPartBNo, 15] = xele.Value;
                            break;
                        // Same contact rules as the control-person helper: only the first child
                        // counts, PhoneNo gives STDcode-PhoneNo, and MobileNo gives its own text.
                        case "PrimaryContactNo":
                            if (xele.HasElements)
                            {
                                if (xele.Elements().First().Name.LocalName == "PhoneNo")
                                    lstPartBLD[iPartBNo, 16] = xele.Elements().First().
                                        Elements().Where(a => a.Name.LocalName == "STDcode").First().Value
                                + "-" +
                                xele.Elements().First().Elements().Where(a => a.Name.LocalName == "PhoneNo").First().Value;
                                else if (xele.Elements().First().Name.LocalName == "MobileNo")
                                    lstPartBLD[iPartBNo, 16] = xele.Elements().First().Value;
                            }
                            break;
                        case "OtherContactNo":
                            if (xele.HasElements)
                            {
                                if (xele.Elements().First().Name.LocalName == "PhoneNo")
                                    lstPartBLD[iPartBNo, 17] = xele.Elements().First().
                                        Elements().Where(a => a.Name.LocalName == "STDcode").First().Value
                                + "-" +
                                xele.Elements().First().Elements().Where(a => a.Name.LocalName == "PhoneNo").First().Value;
                                else if (xele.Elements().First().Name.LocalName == "MobileNo")
                                    lstPartBLD[iPartBNo, 17] = xele.Elements().First().Value;
                            }
                            break;
                        case "Remarks":
                            lstPartBLD[iPartBNo, 18] = xele.Value;
                            break;
                        default:
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Fills columns 1-18 of one individual row; column 0 is set by the caller. Name,
        /// Nationality, CountryOfRes, TIN and Address are not read here; the Mlt helper puts them
        /// on rows of their own.
        /// </summary>
        static void PartBIndividualDtls(int iPartBNo, string[,] lstPartBID, XElement XelPartB)
        {
            try
            {
                foreach (XElement xele in XelPartB.Elements())
                {
                    switch (xele.Name.LocalName)
                    {
                        case "CustomerID":
                            lstPartBID[iPartBNo, 1] = xele.Value;
                            break;
                        case "FathersName":
                            lstPartBID[iPartBNo, 2] = xele.Value;
                            break;
                        case "SpouseName":
                            lstPartBID[iPartBNo, 3] = xele.Value;
                            break;
                        case "Gender":
                            lstPartBID[iPartBNo, 4] = xele.Value;
                            break;
                        case "PAN":
                            lstPartBID[iPartBNo, 5] = xele.Value;
                            break;
                        case "AadhaarNum":
                            lstPartBID[iPartBNo, 6] = xele.Value;
                            break;
                        case "IdentificationType":
                            lstPartBID[iPartBNo, 7] = xele.Value;
                            break;
                        case "IdentificationNum":
                            lstPartBID[iPartBNo, 8] = xele.Value;
                            break;
                        case "OccupationType":
                            lstPartBID[iPartBNo, 9] = xele.Value;
                            break;
                        case "Occupation":
                            lstPartBID[iPartBNo, 10] = xele.Value;
                            break;
                        case "DOB":
                            lstPartBID[iPartBNo, 11] = xele.Value;
                            break;
                        // Individuals have SubEntityOfBirth in column 13, so PlaceOfBirth is at 12
                        // and the CountryInfo pair is at 14 and 15. The control-person layout
                        // differs: its extra CtrlPersonType column puts PlaceOfBirth at 13 and has
                        // no SubEntityOfBirth.
                        case "BirthInfo":
                            foreach (XElement xele1 in xele.Elements())
                            {
                                if (xele1.Name.LocalName == "PlaceOfBirth")
                                    lstPartBID[iPartBNo, 12] = xele1.Value;
                                else if (xele1.Name.LocalName == "SubEntityOfBirth")
                                    lstPartBID[iPartBNo, 13] = xele1.Value;
                                else if (xele1.Name.LocalName == "CountryInfo")
                                {
                                    foreach (XElement xele2 in xele1.Elements())
                                    {
                                        if (xele2.Name.LocalName == "CountryOfBirth")
                                            lstPartBID[iPartBNo, 14] = xele2.Value;
                                        else if (xele2.Name.LocalName == "FormerCountryName")
                                            lstPartBID[iPartBNo, 15] = xele2.Value;
                                    }

                                }
                            }
                            break;
                        // Same contact rules as the other holder helpers: only the first child
                        // counts, PhoneNo gives STDcode-PhoneNo, and MobileNo gives its own text.
                        case "PrimaryContactNo":
                            if (xele.HasElements)
                            {
                                if (xele.Elements().First().Name.LocalName == "PhoneNo")
                                    lstPartBID[iPartBNo, 16] = xele.Elements().First().
                                        Elements().Where(a => a.Name.LocalName == "STDcode").First().Value
                                + "-" +
                                xele.Elements().First().Elements().Where(a => a.Name.LocalName == "PhoneNo").First().Value;
                                else if (xele.Elements().First().Name.LocalName == "MobileNo")
                                    lstPartBID[iPartBNo, 16] = xele.Elements().First().Value;
                            }
                            break;
                        case "OtherContactNo":
                            if (xele.HasElements)
                            {
                                if (xele.Elements().First().Name.LocalName == "PhoneNo")
                                    lstPartBID[iPartBNo, 17] = xele.Elements().First().
                                        Elements().Where(a => a.Name.LocalName == "STDcode").First().Value
                                + "-" +
                                xele.Elements().First().Elements().Where(a => a.Name.LocalName == "PhoneNo").First().Value;
                                else if (xele.Elements().First().Name.LocalName == "MobileNo")
                                    lstPartBID[iPartBNo, 17] = xele.Elements().First().Value;
                            }
                            break;
                        case "Remarks":
                            lstPartBID[iPartBNo, 18] = xele.Value;
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Given a holder element, copies the Name, FirstName and LastName grandchildren under each
        /// Name child into columns 2, 5 and 8 of the given row. These are the same columns
        /// PartBIndividualDtlsMultiName uses. Every Name child writes to the same row, so a later
        /// one overwrites the values of an earlier one.
        /// </summary>
        static void PartBIndividualDtlsName(int iPartBIDMultiNo, string[,] lstPartBIDMulti, XElement XelPartBID)
        {
            try
            {
                foreach (XElement xele in XelPartBID.Elements())
                {
                    switch (xele.Name.LocalName)
                    {
                        case "Name":
                            foreach (XElement xele1 in xele.Elements())
                            {
                                switch (xele1.Name.LocalName)
                                {
                                    case "Name":
                                        lstPartBIDMulti[iPartBIDMultiNo, 2] = xele1.Value;
                                        break;
                                    case "FirstName":
                                        lstPartBIDMulti[iPartBIDMultiNo, 5] = xele1.Value;
                                        break;
                                    case "LastName":
                                        lstPartBIDMulti[iPartBIDMultiNo, 8] = xele1.Value;
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fills columns 25-31 of the report row, the last block of the 32-column account grid.
        /// Unlisted children are skipped, and a missing one leaves its cell empty.
        /// </summary>
        static void PartBAccountSummDtls(string[,] lstPartBAD, int iPartBNo, XElement XelPartB)
        {
            try
            {
                foreach (XElement xele in XelPartB.Elements())
                {
                    switch (xele.Name.LocalName)
                    {
                        case "AccountBalance":
                            lstPartBAD[iPartBNo, 25] = xele.Value;
                            break;
                        case "IntPaidOrCred":
                            lstPartBAD[iPartBNo, 26] = xele.Value;
                            break;
                        case "DivPaidOrCred":
                            lstPartBAD[iPartBNo, 27] = xele.Value;
                            break;
                        case "SaleOfProperty":
                            lstPartBAD[iPartBNo, 28] = xele.Value;
                            break;
                        case "OthIncPaidOrCred":
                            lstPartBAD[iPartBNo, 29] = xele.Value;
                            break;
                        case "AmtCredToAcc":
                            lstPartBAD[iPartBNo, 30] = xele.Value;
                            break;
                        case "AmtDebtToAcc":
                            lstPartBAD[iPartBNo, 31] = xele.Value;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Fills columns 13-24, between the account block and the summary block of the same row.
        /// </summary>
        static void PartBBranchDtls(string[,] lstPartBAD, int iPartBNo, XElement XelPartB)
        {
            try
            {
                foreach (XElement xele in XelPartB.Elements())
                {
                    switch (xele.Name.LocalName)
                    {
                        case "BranchNumType":
                            lstPartBAD[iPartBNo, 13] = xele.Value;
                            break;
                        case "BranchRefNum":
                            lstPartBAD[iPartBNo, 14] = xele.Value;
                            break;
                        case "BranchName":
                            lstPartBAD[iPartBNo, 15] = xele.Value;
                            break;
                        case "Address":
                            lstPartBAD[iPartBNo, 16] = xele.Value;
                            break;
                        case "CityOrTown":
                            lstPartBAD[iPartBNo, 17] = xele.Value;
                            break;
                        case "PostalCode":
                            lstPartBAD[iPartBNo, 18] = xele.Value;
                            break;
                        case "State":
                            lstPartBAD[iPartBNo, 19] = xele.Value;
                            break;
                        case "CountryCode":
                            lstPartBAD[iPartBNo, 20] = xele.Value;
                            break;
                        case "Phone":
                            lstPartBAD[iPartBNo, 21] = xele.Value;
                            break;
                        case "MobileNo":
                            lstPartBAD[iPartBNo, 22] = xele.Value;
                            break;
                        case "Fax":
                            lstPartBAD[iPartBNo, 23] = xele.Value;
                            break;
                        case "Email":
                            lstPartBAD[iPartBNo, 24] = xele.Value;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Fills columns 2-12, right after the two ReportSpec columns. AccountHolderName is stored
        /// here in the account grid, apart from the holder rows.
        /// </summary>
        static void PartBAccountDtls(string[,] lstPartBAD, int iPartBNo, XElement XelPartB)
        {
            try
            {
                foreach (XElement xele in XelPartB.Elements())
                {
                    switch (xele.Name.LocalName)
                    {
                        case "AcctCatg":
                            lstPartBAD[iPartBNo, 2] = xele.Value;
                            break;
                        case "AcctType":
                            lstPartBAD[iPartBNo, 3] = xele.Value;
                            break;
                        case "CurrCode":
                            lstPartBAD[iPartBNo, 4] = xele.Value;
                            break;
                        case "AccountNumber":
                            lstPartBAD[iPartBNo, 5] = xele.Value;
                            break;
                        case "AcctNumType":
                            lstPartBAD[iPartBNo, 6] = xele.Value;
                            break;
                        case "AccountHolderName":
                            lstPartBAD[iPartBNo, 7] = xele.Value;
                            break;
                        case "AcctStatus":
                            lstPartBAD[iPartBNo, 8] = xele.Value;
                            break;
                        case "AcctTreatment":
                            lstPartBAD[iPartBNo, 9] = xele.Value;
                            break;
                        case "SelfCertification":
                            lstPartBAD[iPartBNo, 10] = xele.Value;
                            break;
                        case "DocumentStatus":
                            lstPartBAD[iPartBNo, 11] = xele.Value;
                            break;
                        case "ClosureDate":
                            lstPartBAD[iPartBNo, 12] = xele.Value;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Collects Part A values into a 24-row, one-column grid and writes it to B3:B26 in one
        /// assignment, so the cells of absent elements are cleared. Rows 0-4 come from
        /// ReportingEntity, 5-12 from StatementDetails and 13-23 from PricipalOffcrDtls. Grid row r
        /// lands in cell B(r+3), so GIIN at row 2 goes to B5.
        /// </summary>
        static void PartAStatementDetails(Worksheet WsPA, XElement xele)
        {
            try
            {
                string[,] lstPartA = new string[24, 1];

                foreach (XElement Xele1 in xele.Elements())
                {
                    switch (Xele1.Name.LocalName)
                    {
                        case "ReportingEntity":
                            foreach (XElement Xele2 in Xele1.Elements())
                            {
                                switch (Xele2.Name.LocalName)
                                {
                                    case "Name":
                                        lstPartA[0, 0] = Xele2.Value;
                                        break;
                                    case "ITDREIN":
                                        lstPartA[1, 0] = Xele2.Value;
                                        break;
                                    case "GIIN":
                                        lstPartA[2, 0] = Xele2.Value;
                                        break;
                                    case "RegistrationNo":
                                        lstPartA[3, 0] = Xele2.Value;
                                        break;
                                    case "ReportingEntityCategory":
                                        lstPartA[4, 0] = Xele2.Value;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            break;
                        case "StatementDetails":
                            foreach (XElement Xele3 in Xele1.Elements())
                            {
                                switch (Xele3.Name.LocalName)
                                {
                                    case "StatementType":
                                        lstPartA[5, 0] = Xele3.Value;
                                        break;
                                    case "StatementNumber":
                                        lstPartA[6, 0] = Xele3.Value;
                                        break;
                                    case "OrgStatementId":
                                        lstPartA[7, 0] = Xele3.Value;
                                        break;
                                    case "CorrectionReason":
                                        lstPartA[8, 0] = Xele3.Value;
                                        break;
                                    case "StatementDate":
                                        lstPartA[9, 0] = Xele3.Value;
                                        break;
                                    case "ReportingPeriod":
                                        lstPartA[10, 0] = Xele3.Value;
                                        break;
                                    case "ReportType":
                                        lstPartA[11, 0] = Xele3.Value;
                                        break;
                                    case "NoOfReports":
                                        lstPartA[12, 0] = Xele3.Value;
                                        break;
                                }
                            }
                            break;
                        // The element name is matched exactly as spelled here; an element spelled
                        // any other way falls to the default case and rows 13-23 stay empty.
                        case "PricipalOffcrDtls":
                            foreach (XElement Xele4 in Xele1.Elements())
                            {
                                switch (Xele4.Name.LocalName)
                                {
                                    case "Name":
                                        lstPartA[13, 0] = Xele4.Value;
                                        break;
                                    case "Designation":
                                        lstPartA[14, 0] = Xele4.Value;
                                        break;
                                    case "Address":
                                        lstPartA[15, 0] = Xele4.Value;
                                        break;
                                    case "CityOrTown":
                                        lstPartA[16, 0] = Xele4.Value;
                                        break;
                                    case "PostalCode":
                                        lstPartA[17, 0] = Xele4.Value;
                                        break;
                                    case "State":
                                        lstPartA[18, 0] = Xele4.Value;
                                        break;
                                    case "CountryCode":
                                        lstPartA[19, 0] = Xele4.Value;
                                        break;
                                    case "Phone":
                                        lstPartA[20, 0] = Xele4.Value;
                                        break;
                                    case "MobileNo":
                                        lstPartA[21, 0] = Xele4.Value;
                                        break;
                                    case "Fax":
                                        lstPartA[22, 0] = Xele4.Value;
                                        break;
                                    case "Email":
                                        lstPartA[23, 0] = Xele4.Value;
                                        break;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }

                Range NewRng;
                // B3:B26 is 24 rows by one column, the exact shape of the grid.
                NewRng = WsPA.Range["B3", "B26"];
                NewRng.Value2 = lstPartA;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Writes the five form fields to B12:B16 of the general sheet in switch order, FormName at
        /// B12 through FormVer at B16. A missing element leaves its cell empty.
        /// </summary>
        static void Form_Details(Worksheet WsGI, XElement xele)
        {
            try
            {
                string[,] lstForm_Details = new string[5, 1];

                foreach (XElement Xele1 in xele.Elements())
                {
                    switch (Xele1.Name.LocalName)
                    {
                        case "FormName":
                            lstForm_Details[0, 0] = Xele1.Value;
                            break;
                        case "Description":
                            lstForm_Details[1, 0] = Xele1.Value;
                            break;
                        case "AssessmentYear":
                            lstForm_Details[2, 0] = Xele1.Value;
                            break;
                        case "SchemaVer":
                            lstForm_Details[3, 0] = Xele1.Value;
                            break;
                        case "FormVer":
                            lstForm_Details[4, 0] = Xele1.Value;
                            break;
                    }
                }

                Range NewRng;
                NewRng = WsGI.Range["B12", "B16"];
                NewRng.Value2 = lstForm_Details;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// Writes the five creation fields to B3:B7 of the same sheet Form_Details uses. The two
        /// ranges do not overlap, so the order of the two calls does not matter.
        /// </summary>
        static void CreationInfo(Worksheet WsGI, XElement xele)
        {
            try
            {
                string[,] lstCreationInfo = new string[5, 1];

                foreach (XElement Xele1 in xele.Elements())
                {
                    switch (Xele1.Name.LocalName)
                    {
                        case "SWVersionNo":
                            lstCreationInfo[0, 0] = Xele1.Value;
                            break;
                        case "SWCreatedBy":
                            lstCreationInfo[1, 0] = Xele1.Value;
                            break;
                        case "XMLCreatedBy":
                            lstCreationInfo[2, 0] = Xele1.Value;
                            break;
                        case "XMLCreationDate":
                            lstCreationInfo[3, 0] = Xele1.Value;
                            break;
                        case "IntermediaryCity":
                            lstCreationInfo[4, 0] = Xele1.Value;
                            break;
                    }
                }

                Range NewRng;
                NewRng = WsGI.Range["B3", "B7"];
                NewRng.Value2 = lstCreationInfo;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// Ends the Excel process behind the given instance. The main window handle is turned into
        /// a process id, and only the running process named Excel with that id is killed, so other
        /// Excel processes keep running. It has to be called while the COM object is still usable,
        /// since reading Hwnd goes through it.
        /// </summary>
        public void ExcelKiller(Application eobj)
        {
            // Hwnd comes back as an int, so it is cast to IntPtr for the Win32 call.
            int hwnd = eobj.Application.Hwnd;
            uint processID;
            GetWindowThreadProcessId((IntPtr)hwnd, out processID);
            // If no listed process has the id, nothing is killed and no error is raised.
            System.Diagnostics.Process[] procs = System.Diagnostics.Process.GetProcessesByName("Excel");
            foreach (System.Diagnostics.Process p in procs)
            {
                if (p.Id == processID)
                    p.Kill();
            }
        }

        /// <summary>
        /// Appends this individual's repeating items to the shared Mlt grid, one row per
        /// occurrence. The first free row is found by counting rows whose column 0 is set. Every
        /// row written here sets column 0, so filled rows run contiguously from row 0 and that
        /// count is also the next free index.
        /// </summary>
        static void PartBIndividualDtlsMulti(string[,] lstPartBIDMulti, XElement XelPartBID, string strAccSrNo)
        {
            try
            {
                int inCntnameType = 0;
                int inCntNationality = 0;
                int inCntCountryOfRes = 0;
                int inCntTIN = 0;
                int inCountAddress = 0;

                int inCntFilledRows = 0;

                // The count scans all 100000 rows on every call, one pass per individual.
                inCntFilledRows = Enumerable.Range(0, lstPartBIDMulti.GetLength(0)).Count(i => lstPartBIDMulti[i, 0] != null);
                // Each item kind keeps its own cursor from the same start, so the k-th Name,
                // Nationality, CountryOfRes, TIN and Address all share row start+k. Example: with
                // 3 rows filled, two Names, one TIN and three Addresses use rows 3-4, 3 and 3-5,
                // and the next call counts 6 filled rows.
                inCntnameType = inCntTIN = inCntCountryOfRes = inCntNationality = inCountAddress = inCntFilledRows;

                foreach (XElement xele in XelPartBID.Elements())
                {
                    switch (xele.Name.LocalName)
                    {
                        // Name fills columns 0-11: the serial, the nameType attribute, then the
                        // name parts through PartBIndividualDtlsMultiName. If Name has attributes
                        // but none called nameType, Attribute returns null and reading Value
                        // throws, which ends the run.
                        case "Name":
                            lstPartBIDMulti[inCntnameType, 0] = strAccSrNo;
                            if (xele.HasAttributes)
                                lstPartBIDMulti[inCntnameType, 1] = xele.Attribute("nameType").Value;
                            PartBIndividualDtlsMultiName(inCntnameType, lstPartBIDMulti, xele);
                            // Raised only after the parts are written, so they land on the same
                            // row as the serial and nameType.
                            inCntnameType++;
                            break;
                        // Nationality, CountryOfRes and TIN each fill one value column (12, 13 and
                        // 14) of their own next row.
                        case "Nationality":
                            lstPartBIDMulti[inCntNationality, 0] = strAccSrNo;
                            lstPartBIDMulti[inCntNationality, 12] = xele.Value;
                            inCntNationality++;
                            break;
                        case "CountryOfRes":
                            lstPartBIDMulti[inCntCountryOfRes, 0] = strAccSrNo;
                            lstPartBIDMulti[inCntCountryOfRes, 13] = xele.Value;
                            inCntCountryOfRes++;
                            break;
                        case "TIN":
                            lstPartBIDMulti[inCntTIN, 0] = strAccSrNo;
                            lstPartBIDMulti[inCntTIN, 14] = xele.Value;
                            // TinIssueCountry goes to column 15, with the same rule as nameType:
                            // other attributes present without this one make the read throw.
                            if (xele.HasAttributes)
                                lstPartBIDMulti[inCntTIN, 15] = xele.Attribute("TinIssueCountry").Value;
                            inCntTIN++;
                            break;
                        // An Address without an AddressType attribute throws on the next line. The
                        // address layout is 16 for the type, 17 for AddressFree, 18-23 for the
                        // AddressFix parts and 24-27 for City, PostCode, State and CountryCode.
                        case "Address":
                            lstPartBIDMulti[inCountAddress, 0] = strAccSrNo;
                            lstPartBIDMulti[inCountAddress, 16] = xele.Attribute("AddressType").Value;
                            foreach (XElement xele1 in xele.Elements())
                            {
                                switch (xele1.Name.LocalName)
                                {
                                    case "AddressFree":
                                        lstPartBIDMulti[inCountAddress, 17] = xele1.Value;
                                        break;
                                    case "AddressFix":
                                        // AddressFix parts sit one level deeper than City and the
                                        // others, which sit directly under Address.
                                        foreach (XElement xele2 in xele1.Elements())
                                        {
                                            switch (xele2.Name.LocalName)
                                            {
                                                case "Street":
                                                    lstPartBIDMulti[inCountAddress, 18] = xele2.Value;
                                                    break;
                                                case "BuildingIdentifier":
                                                    lstPartBIDMulti[inCountAddress, 19] = xele2.Value;
                                                    break;
                                                case "SuiteIdentifier":
                                                    lstPartBIDMulti[inCountAddress, 20] = xele2.Value;
                                                    break;
                                                case "FloorIdentifier":
                                                    lstPartBIDMulti[inCountAddress, 21] = xele2.Value;
                                                    break;
                                                case "DistrictName":
                                                    lstPartBIDMulti[inCountAddress, 22] = xele2.Value;
                                                    break;
                                                case "POB":
                                                    lstPartBIDMulti[inCountAddress, 23] = xele2.Value;
                                                    break;
                                            }
                                        }
                                        break;
                                    case "City":
                                        lstPartBIDMulti[inCountAddress, 24] = xele1.Value;
                                        break;
                                    case "PostCode":
                                        lstPartBIDMulti[inCountAddress, 25] = xele1.Value;
                                        break;
                                    case "State":
                                        lstPartBIDMulti[inCountAddress, 26] = xele1.Value;
                                        break;
                                    case "CountryCode":
                                        lstPartBIDMulti[inCountAddress, 27] = xele1.Value;
                                        break;
                                }
                            }
                            // Raised even when the Address has no children, so an empty Address
                            // still takes a row holding only the serial and its type.
                            inCountAddress++;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Copies the parts of one Name element into columns 2-11 of the given row, in the order
        /// Name, PrecedingTitle, Title, FirstName, MiddleName, NamePrefix, LastName,
        /// GenerationIdentifier, Suffix, GeneralSuffix. A repeated part overwrites the earlier one,
        /// and unlisted parts are skipped.
        /// </summary>
        static void PartBIndividualDtlsMultiName(int iPartBNo, string[,] lstPartBIDMulti, XElement XelPartBID)
        {
            try
            {
                foreach (XElement xele in XelPartBID.Elements())
                {
                    switch (xele.Name.LocalName)
                    {
                        case "Name":
                            lstPartBIDMulti[iPartBNo, 2] = xele.Value;
                            break;
                        case "PrecedingTitle":
                            lstPartBIDMulti[iPartBNo, 3] = xele.Value;
                            break;
                        case "Title":
                            lstPartBIDMulti[iPartBNo, 4] = xele.Value;
                            break;
                        case "FirstName":
                            lstPartBIDMulti[iPartBNo, 5] = xele.Value;
                            break;
                        case "MiddleName":
                            lstPartBIDMulti[iPartBNo, 6] = xele.Value;
                            break;
                        case "NamePrefix":
                            lstPartBIDMulti[iPartBNo, 7] = xele.Value;
                            break;
                        case "LastName":
                            lstPartBIDMulti[iPartBNo, 8] = xele.Value;
                            break;
                        case "GenerationIdentifier":
                            lstPartBIDMulti[iPartBNo, 9] = xele.Value;
                            break;
                        case "Suffix":
                            lstPartBIDMulti[iPartBNo, 10] = xele.Value;
                            break;
                        case "GeneralSuffix":
                            lstPartBIDMulti[iPartBNo, 11] = xele.Value;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Legal-entity counterpart of the individual Mlt helper, with the same row-finding rule
        /// and per-kind cursors but a 16-column layout: 0 serial, 1 CountryOfRes, 2-3 TIN and its
        /// issue country, 4 AddressType, 5 AddressFree, 6-11 AddressFix parts, 12-15 City,
        /// PostCode, State and CountryCode. Names and nationality are not read here.
        /// </summary>
        static void PartBLegalEntityDtlsMulti(string[,] lstPartBLDMulti, XElement XelPartB, string strAccSrNo)
        {
            try
            {
                int inCntCountryOfRes = 0;
                int inCntTIN = 0;
                int inCountAddress = 0;

                int inCntFilledRows = 0;

                inCntFilledRows = Enumerable.Range(0, lstPartBLDMulti.GetLength(0)).Count(i => lstPartBLDMulti[i, 0] != null);
                // Only three kinds repeat here, so with 5 rows already filled, two TINs and one
                // Address use rows 5-6 and 5, leaving 7 rows filled.
                inCountAddress = inCntTIN = inCntCountryOfRes = inCntFilledRows;

                foreach (XElement xele in XelPartB.Elements())
                {
                    switch (xele.Name.LocalName)
                    {
                        case "CountryOfRes":
                            lstPartBLDMulti[inCntCountryOfRes, 0] = strAccSrNo;
                            lstPartBLDMulti[inCntCountryOfRes, 1] = xele.Value;
                            inCntCountryOfRes++;
                            break;
                        case "TIN":
                            lstPartBLDMulti[inCntTIN, 0] = strAccSrNo;
                            lstPartBLDMulti[inCntTIN, 2] = xele.Value;
                            if (xele.HasAttributes)
                                lstPartBLDMulti[inCntTIN, 3] = xele.Attribute("TinIssueCountry").Value;
                            inCntTIN++;
                            break;
                        case "Address":
                            lstPartBLDMulti[inCountAddress, 0] = strAccSrNo;
                            // As in the individual helper, an Address without AddressType throws
                            // on this line.
                            lstPartBLDMulti[inCountAddress, 4] = xele.Attribute("AddressType").Value;
                            foreach (XElement xele1 in xele.Elements())
                            {
                                switch (xele1.Name.LocalName)
                                {
                                    case "AddressFree":
                                        lstPartBLDMulti[inCountAddress, 5] = xele1.Value;
                                        break;
                                    case "AddressFix":
                                        foreach (XElement xele2 in xele1.Elements())
                                        {
                                            switch (xele2.Name.LocalName)
                                            {
                                                case "Street":
                                                    lstPartBLDMulti[inCountAddress, 6] = xele2.Value;
                                                    break;
                                                case "BuildingIdentifier":
                                                    lstPartBLDMulti[inCountAddress, 7] = xele2.Value;
                                                    break;
                                                case "SuiteIdentifier":
                                                    lstPartBLDMulti[inCountAddress, 8] = xele2.Value;
                                                    break;
                                                case "FloorIdentifier":
                                                    lstPartBLDMulti[inCountAddress, 9] = xele2.Value;
                                                    break;
                                                case "DistrictName":
                                                    lstPartBLDMulti[inCountAddress, 10] = xele2.Value;
                                                    break;
                                                case "POB":
                                                    lstPartBLDMulti[inCountAddress, 11] = xele2.Value;
                                                    break;
                                            }
                                        }
                                        break;
                                    case "City":
                                        lstPartBLDMulti[inCountAddress, 12] = xele1.Value;
                                        break;
                                    case "PostCode":
                                        lstPartBLDMulti[inCountAddress, 13] = xele1.Value;
                                        break;
                                    case "State":
                                        lstPartBLDMulti[inCountAddress, 14] = xele1.Value;
                                        break;
                                    case "CountryCode":
                                        lstPartBLDMulti[inCountAddress, 15] = xele1.Value;
                                        break;
                                }
                            }
                            inCountAddress++;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Control-person counterpart using the individual 28-column layout, but it reads the
        /// repeating items from inside CtrlPersonTypeDtl rather than from the element itself. Other
        /// children of ControlPersonDtls, such as CtrlPersonType, are ignored. Row finding and
        /// cursors work as in the individual helper.
        /// </summary>
        static void PartBControlPersonDtlsMulti(string[,] lstPartBCDMulti, XElement XelPartB, string strAccSrNo)
        {
            try
            {
                int inCntnameType = 0;
                int inCntNationality = 0;
                int inCntCountryOfRes = 0;
                int inCntTIN = 0;
                int inCountAddress = 0;

                int inCntFilledRows = 0;

                // Same filled-row scan as the other Mlt helpers. Each grid is separate, so the
                // scan sees only the control-person rows.
                inCntFilledRows = Enumerable.Range(0, lstPartBCDMulti.GetLength(0)).Count(i => lstPartBCDMulti[i, 0] != null);
                inCntnameType = inCntTIN = inCntCountryOfRes = inCntNationality = inCountAddress = inCntFilledRows;


                foreach (XElement xele in XelPartB.Elements())
                {
                    switch (xele.Name.LocalName)
                    {
                        case "CtrlPersonTypeDtl":
                            foreach (XElement xele1 in xele.Elements())
                            {
                                switch (xele1.Name.LocalName)
                                {
                                    case "Name":
                                        lstPartBCDMulti[inCntnameType, 0] = strAccSrNo;
                                        // Attributes().Count() > 0 is the same test as
                                        // HasAttributes; with attributes present but no nameType,
                                        // reading Value throws.
                                        if (xele1.Attributes().Count() > 0)
                                        lstPartBCDMulti[inCntnameType, 1] = xele1.Attribute("nameType").Value;

                                        // Name parts are matched inline here, filling columns 2-11
                                        // in the same order as PartBIndividualDtlsMultiName.
                                        foreach (XElement xele2 in xele1.Elements())
                                        {
                                            switch (xele2.Name.LocalName)
                                            {
                                                case "Name":
                                                    lstPartBCDMulti[inCntnameType, 2] = xele2.Value;
                                                    break;

                                                case "PrecedingTitle":
                                                    lstPartBCDMulti[inCntnameType, 3] = xele2.Value;
                                                    break;
                                                case "Title":
                                                    lstPartBCDMulti[inCntnameType, 4] = xele2.Value;
                                                    break;
                                                case "FirstName":
                                                    lstPartBCDMulti[inCntnameType, 5] = xele2.Value;
                                                    break;
                                                case "MiddleName":
                                                    lstPartBCDMulti[inCntnameType, 6] = xele2.Value;
                                                    break;
                                                case "NamePrefix":
                                                    lstPartBCDMulti[inCntnameType, 7] = xele2.Value;
                                                    break;
                                                case "LastName":
                                                    lstPartBCDMulti[inCntnameType, 8] = xele2.Value;
                                                    break;
                                                case "GenerationIdentifier":
                                                    lstPartBCDMulti[inCntnameType, 9] = xele2.Value;
                                                    break;
                                                case "Suffix":
                                                    lstPartBCDMulti[inCntnameType, 10] = xele2.Value;
                                                    break;
                                                case "GeneralSuffix":
                                                    lstPartBCDMulti[inCntnameType, 11] = xele2.Value;
                                                    break;
                                            }
                                        }
                                        // Raised only after the parts are written, so all of them
                                        // share the serial's row.
                                        inCntnameType++;
                                        break;
                                    case "Nationality":
                                        lstPartBCDMulti[inCntNationality, 0] = strAccSrNo;
                                        lstPartBCDMulti[inCntNationality, 12] = xele1.Value;
                                        inCntNationality++;
                                        break;
                                    case "CountryOfRes":
                                        lstPartBCDMulti[inCntCountryOfRes, 0] = strAccSrNo;
                                        lstPartBCDMulti[inCntCountryOfRes, 13] = xele1.Value;
                                        inCntCountryOfRes++;
                                        break;
                                    case "TIN":
                                        lstPartBCDMulti[inCntTIN, 0] = strAccSrNo;
                                        lstPartBCDMulti[inCntTIN, 14] = xele1.Value;
                                        if (xele1.Attributes().Count() > 0)
                                            lstPartBCDMulti[inCntTIN, 15] = xele1.Attribute("TinIssueCountry").Value;
                                        inCntTIN++;
                                        break;
                                    case "Address":
                                        lstPartBCDMulti[inCountAddress, 0] = strAccSrNo;
                                        // Here a missing AddressType is tolerated and column 16
                                        // stays empty; the rest of the address fills columns 17-27
                                        // as in the individual layout.
                                        if (xele1.Attribute("AddressType") != null)
                                        lstPartBCDMulti[inCountAddress, 16] = xele1.Attribute("AddressType").Value;
                                        foreach (XElement xele2 in xele1.Elements())
                                        {
                                            switch (xele2.Name.LocalName)
                                            {
                                                case "AddressFree":
                                                    lstPartBCDMulti[inCountAddress, 17] = xele2.Value;
                                                    break;
                                                case "AddressFix":
                                                    foreach (XElement xele3 in xele2.Elements())
                                                    {
                                                        switch (xele3.Name.LocalName)
                                                        {
                                                            case "Street":
                                                                lstPartBCDMulti[inCountAddress, 18] = xele3.Value;
                                                                break;
                                                            case "BuildingIdentifier":
                                                                lstPartBCDMulti[inCountAddress, 19] = xele3.Value;
                                                                break;
                                                            case "SuiteIdentifier":
                                                                lstPartBCDMulti[inCountAddress, 20] = xele3.Value;
                                                                break;
                                                            case "FloorIdentifier":
                                                                lstPartBCDMulti[inCountAddress, 21] = xele3.Value;
                                                                break;
                                                            case "DistrictName":
                                                                lstPartBCDMulti[inCountAddress, 22] = xele3.Value;
                                                                break;
                                                            case "POB":
                                                                lstPartBCDMulti[inCountAddress, 23] = xele3.Value;
                                                                break;
                                                        }
                                                    }
                                                    break;
                                                case "City":
                                                    lstPartBCDMulti[inCountAddress, 24] = xele2.Value;
                                                    break;
                                                case "PostCode":
                                                    lstPartBCDMulti[inCountAddress, 25] = xele2.Value;
                                                    break;
                                                case "State":
                                                    lstPartBCDMulti[inCountAddress, 26] = xele2.Value;
                                                    break;
                                                case "CountryCode":
                                                    lstPartBCDMulti[inCountAddress, 27] = xele2.Value;
                                                    break;
                                            }
                                        }
                                        // Raised even for an Address with no children, so it still
                                        // takes a row holding the serial.
                                        inCountAddress++;
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
