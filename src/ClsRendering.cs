/*
 * Converts one XML report into a filled Excel workbook by driving Excel through COM Interop.
 * XmlToExcelRendering starts Excel, opens a template workbook and walks the root's child elements
 * in document order. The general and Part A sections are written straight to their sheets by small
 * helpers. Each Part B report is flattened into rows of four string arrays, which helpers fill by
 * column index; elements are matched by local name only, so namespaces are ignored, and names with
 * no case are skipped. Each array then goes to its sheet in one range assignment, the workbook is
 * saved beside the XML file, and the finally block closes the workbook and ends the Excel process
 * this call started.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Diagnostics;

using Excel = Microsoft.Office.Interop.Excel;

using System.Runtime.InteropServices;

namespace XmlToExcel
{
    /// <summary>
    /// Holds no fields; its only state is the P/Invoke declaration, so each call to
    /// XmlToExcelRendering creates, uses and shuts down its own Excel instance and nothing carries
    /// over between calls.
    /// </summary>
    class ClsRendering
    {
        #region  KIll Excel Processes

        #region Dll Import

        /// <summary>
        /// Maps a window handle to the process that created the window; ExcelKiller uses it to turn
        /// Excel's main window handle into the process ID of the Excel instance started by this
        /// class.
        /// </summary>
        [DllImport("user32.dll")]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        #endregion

        #region ExcelKiller

        /// <summary>
        /// Ends the Excel process that owns the given Application's main window. It reads Hwnd
        /// through the COM object, so it must be called while eobj is still a live reference;
        /// XmlToExcelRendering calls it before ReleaseComObject for that reason.
        /// </summary>
        public void ExcelKiller(Excel.Application eobj)
        {
            // Hwnd is the top-level window handle as an int; it is cast to IntPtr for the Win32
            // call below.
            int ip = eobj.Application.Hwnd; // Gets an Integer Pointer to the Application.HWnd
            uint excelPid;
            // The function's return value, the window's thread ID, is not needed; only the process
            // ID written to excelPid is used.
            GetWindowThreadProcessId((IntPtr)ip, out excelPid); // Gets the ProcessID.
            // Returns every running process named Excel, including instances the user opened by
            // hand; the ID test below narrows the list to the one process that owns eobj's window.
            Process[] proc = Process.GetProcessesByName("Excel");
            foreach (Process p in proc)
            {
                // Matching on the ID taken from eobj's own window means any other Excel process
                // found in the list is left running.
                if (p.Id == excelPid)
                    p.Kill();
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Opens the template, reads the XML into one row per account, holder and controlling
        /// person, writes every sheet, and saves next to the source file with the .xlsx extension.
        /// Errors are shown to the user, not rethrown. Excel is always shut down in the finally
        /// block.
        /// </summary>
        public void XmlToExcelRendering(string XMLfile)
        {
            // Declared outside the try so the finally block can close and release them even when
            // opening or writing fails; a null value means that step was never reached.
            Excel.Application excelApp = null;
            Excel.Workbook wb = null;

            try
            {
                // AppSettings["Path"] must end with a path separator, as for ClsRenderingMul.
                string strPath = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"1001\FORM16B Rendering.xlsx";

                // Starts a separate Excel process for this conversion; the finally block ends it
                // through ExcelKiller whether the conversion succeeds or fails.
                excelApp = new Excel.Application();
                // Opens the template for writing rather than copying it first. The template file
                // on disk is not changed, because the workbook is only ever saved under a new name
                // with SaveAs and is then closed without saving.
                wb = excelApp.Workbooks.Open(strPath, 0, false, 5, "", "", true, Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);

                // Each name must match a tab in the template exactly; if one is missing the lookup
                // fails and the whole conversion ends in the error message box before any data is
                // read.
                Excel.Worksheet WsGI = wb.Sheets["GenInfo"] as Excel.Worksheet;
                Excel.Worksheet WsPA = wb.Sheets["Part A"] as Excel.Worksheet;
                Excel.Worksheet WsPBA = wb.Sheets["Part B Account"] as Excel.Worksheet;
                Excel.Worksheet WsPBID = wb.Sheets["PART-B Individual Details"] as Excel.Worksheet;
                Excel.Worksheet WsPBLD = wb.Sheets["PART-B Legal Entity Details"] as Excel.Worksheet;
                Excel.Worksheet WsPBCD = wb.Sheets["PART-B Control Person Dtls"] as Excel.Worksheet;

                // Loads the whole XML into memory; a missing or malformed file throws here, before
                // anything is written to the workbook.
                XDocument xMLDoc = XDocument.Load(XMLfile);

                // Sizes the row arrays. DescendantsAndSelf().Elements() reaches every element
                // below the root at any depth, so each count is the number of elements with that
                // local name anywhere in the document. For example, three reports where one holds
                // two IndividualDtls and one LegalEntityDtls give 3 report rows, 2 individual rows
                // and 1 legal entity row.
                int iPartB = (from d in xMLDoc.Root.DescendantsAndSelf().Elements() where d.Name.LocalName == "PartBReportDetails" select d).Count();
                int iIndividualDtls = (from d in xMLDoc.Root.DescendantsAndSelf().Elements() where d.Name.LocalName == "IndividualDtls" select d).Count();
                int iLegalEntityDtls = (from d in xMLDoc.Root.DescendantsAndSelf().Elements() where d.Name.LocalName == "LegalEntityDtls" select d).Count();
                // Every row written in the loop below comes from a distinct element that is
                // included in one of these counts, so the row counters cannot run past the bounds
                // of their arrays.
                int iControlPersonDtls = (from d in xMLDoc.Root.DescendantsAndSelf().Elements() where d.Name.LocalName == "ControlPersonDtls" select d).Count();

                // Next free row in each array. After the walk each counter also equals the number
                // of rows actually filled, and that number sets the height of the Excel range
                // written for its sheet.
                int iPartBNo = 0;
                int iPartBIDNo = 0;
                int iPartBLDNo = 0;
                int iPartBCDNo = 0;

                // The column counts are the widths the readers need: 32 for A:AF, 46 for A:AT, 34
                // for A:AH and 47 for A:AU. Column 0 of each row holds the report's ReportSlNo.
                string[,] lstPartBAD = new string[iPartB, 32];
                // Individual holder columns: 0 report number, 1–10 name parts, 11 nameType, 12–24
                // identity fields, 25–28 birth details, 29–30 TIN and its issuing country, 31–42
                // address, 43–44 contact numbers, 45 remarks.
                string[,] lstPartBID = new string[iIndividualDtls, 46];
                // Legal entity columns: 0 report number, 1–16 entity fields, 17–18 TIN and issuing
                // country, 19–30 address, 31–32 contact numbers, 33 remarks.
                string[,] lstPartBLD = new string[iLegalEntityDtls, 34];
                // Control person columns: 0 report number, 1 CtrlPersonType, 2–11 name parts, 12
                // nameType, 13–25 identity fields, 26–29 birth details, 30–31 TIN, 32–43 address,
                // 44–45 contact numbers, 46 remarks.
                string[,] lstPartBCD = new string[iControlPersonDtls, 47];

                // ReportSlNo of the most recently read ReportSpec. Holder and control person rows
                // copy it into column 0 to link back to their account row. Inside a report,
                // ReportSpec must therefore come before AccountHolder and ControlPersonDtls;
                // otherwise those rows get the previous report's number, or an empty string in the
                // first report.
                string strAccountSlNo = string.Empty;

                // Only the root's direct children are visited. The GenInfo and Part A helpers
                // write fixed cells, so their position in the XML does not matter, but Part B
                // reports become rows in document order.
                foreach (XElement xele in xMLDoc.Root.Elements())
                {
                    // A root child with any other local name matches no case and is ignored.
                    switch (xele.Name.LocalName)
                    {
                        case "CreationInfo":
                            // CreationInfo and Form_Details both write to the GenInfo sheet but
                            // into separate cells, B3:B7 and B12:B16, so neither overwrites the
                            // other whatever their order in the XML.
                            CreationInfo(WsGI, xele);
                            break;
                        case "Form_Details":
                            Form_Details(WsGI, xele);
                            break;
                        case "PartAStatementDetails":
                            PartAStatementDetails(WsPA, xele);
                            break;
                        case "PartBReportDetails":
                            // One PartBReportDetails becomes one account row plus any number of
                            // holder and control person rows, all tagged with the report's
                            // ReportSlNo.
                            foreach (XElement xele1 in xele.Elements())
                            {
                                switch (xele1.Name.LocalName)
                                {
                                    case "ReportSpec":
                                        foreach (XElement xele1a in xele1.Elements())
                                        {
                                            if (xele1a.Name.LocalName == "ReportSlNo")
                                            {
                                                // If ReportSpec holds a second ReportSlNo, it
                                                // overwrites the first both in the cell and in
                                                // strAccountSlNo.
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
                                        // Account row columns: 0–1 from ReportSpec, 2–12 from
                                        // AccountDtls, 13–24 from BranchDtls, 25–31 from
                                        // AccountSummDtls. All four write to the same row,
                                        // iPartBNo, which does not change until the report is
                                        // finished.
                                        PartBAccountDtls(lstPartBAD, iPartBNo, xele1);
                                        break;
                                    case "BranchDtls":
                                        // BranchDtls and AccountSummDtls fill further columns of
                                        // the same account row, so their order inside the report
                                        // does not matter.
                                        PartBBranchDtls(lstPartBAD, iPartBNo, xele1);
                                        break;
                                    case "AccountSummDtls":
                                        PartBAccountSummDtls(lstPartBAD, iPartBNo, xele1);
                                        break;
                                    // An AccountHolder may contain several IndividualDtls and
                                    // LegalEntityDtls children; each becomes its own row in its
                                    // own array, and any other child is skipped.
                                    case "AccountHolder":
                                        foreach (XElement xele1a in xele1.Elements())
                                        {
                                            if (xele1a.Name.LocalName == "IndividualDtls")
                                            {
                                                // Column 0 is set here rather than in the helper,
                                                // which only fills columns 1 and up.
                                                lstPartBID[iPartBIDNo, 0] = strAccountSlNo;
                                                // The helper fills the rest of this same row; the
                                                // counter moves on only after it returns, so the
                                                // next holder starts a fresh row.
                                                PartBIndividualDtls(iPartBIDNo, lstPartBID, xele1a);
                                                iPartBIDNo++;
                                            }
                                            else if (xele1a.Name.LocalName == "LegalEntityDtls")
                                            {
                                                // Legal entity holders have their own row sequence,
                                                // independent of the individual rows, so their sheet
                                                // has no gaps.
                                                lstPartBLD[iPartBLDNo, 0] = strAccountSlNo;
                                                PartBLegalEntityDtls(iPartBLDNo, lstPartBLD, xele1a);
                                                iPartBLDNo++;
                                            }
                                        }
                                        break;
                                    // Each ControlPersonDtls directly under the report becomes one
                                    // control person row, tagged with the current report number.
                                    case "ControlPersonDtls":
                                        lstPartBCD[iPartBCDNo, 0] = strAccountSlNo;
                                        PartBControlPersonDtls(iPartBCDNo, lstPartBCD, xele1);
                                        iPartBCDNo++;
                                        break;
                                }
                            }
                            // Advanced once per report after all of its children, so every
                            // sub-helper call above for this report wrote into the same row.
                            iPartBNo++;
                            break;
                    }
                }

                // A sheet with no rows is left alone, as its range would turn round onto the header
                // row.
                Excel.Range range = WsPBA.get_Range("A6", "AF" + (5 + iPartBNo));
                if (iPartBNo > 0)
                    range.Value2 = lstPartBAD;
                // Holder and control person ranges grow with the number of rows filled; 2
                // individuals give A5:AT6, and AT is the 46th column, matching lstPartBID's width.
                range = WsPBID.get_Range("A5", "AT" + (4 + iPartBIDNo));
                if (iPartBIDNo > 0)
                    range.Value2 = lstPartBID;
                range = WsPBLD.get_Range("A5", "AH" + (4 + iPartBLDNo));
                if (iPartBLDNo > 0)
                    range.Value2 = lstPartBLD;
                // AU is the 47th column, matching the width of the control person array.
                range = WsPBCD.get_Range("A5", "AU" + (4 + iPartBCDNo));
                if (iPartBCDNo > 0)
                    range.Value2 = lstPartBCD;

                // The output goes beside the input with only the extension changed, so report.xml
                // is saved as report.xlsx in the same folder.
                string strXMLPath = Path.ChangeExtension(XMLfile, ".xlsx");
                // Any earlier output of the same name is removed so SaveAs does not meet an
                // existing file; if that file is open or locked, Delete throws and the conversion
                // ends in the error message.
                if (File.Exists(strXMLPath))
                    File.Delete(strXMLPath);

                // Saves the filled workbook under the new name; from here on the open workbook
                // refers to the .xlsx output, not to the template.
                wb.SaveAs(strXMLPath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, false, Type.Missing, Type.Missing, Type.Missing);

                // Shown only when every step up to and including SaveAs has succeeded.
                MessageBox.Show("XML rendered successfully", "Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                // Every failure ends here, including those rethrown by the helpers. The method
                // then returns normally after the message, so callers cannot tell success from
                // failure by catching exceptions.
                MessageBox.Show("Error:- " + ex.Message + " | " + ex.InnerException + " | " + ex.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // The workbook is closed before Excel is ended. Passing false for SaveChanges
                // drops unsaved edits, so a run that fails before SaveAs writes no file and the
                // template is never written to.
                if (wb != null)
                {
                    wb.Close(false, Type.Missing, Type.Missing);
                    // Releases the COM reference so the runtime wrapper can let go of the
                    // workbook; setting the variable to null keeps it from being used again in
                    // this block.
                    if (Marshal.IsComObject(wb))
                        Marshal.ReleaseComObject(wb);
                    wb = null;
                }
                // excelApp is non-null only once Excel has started, so a failure while building
                // the template path skips this block.
                if (excelApp != null)
                {
                    // ExcelKiller reads Hwnd through excelApp, so it has to run before the
                    // reference is released just below.
                    ExcelKiller(excelApp);
                    if (Marshal.IsComObject(excelApp))
                        Marshal.ReleaseComObject(excelApp);
                    excelApp = null;
                }
                // Makes the wrappers for the worksheets and ranges, which were never released one
                // by one, collectable straight away.
                GC.Collect();
            }
        }

        /// <summary>
        /// Fills one control person row from a ControlPersonDtls element. CtrlPersonType goes to
        /// column 1, and all other data is read from inside CtrlPersonTypeDtl; the caller sets
        /// column 0 and advances the row counter. Unknown children are skipped, and a repeated
        /// child overwrites the earlier value in its cell.
        /// </summary>
        private static void PartBControlPersonDtls(int iPartBNo, string[,] lstPartBCD, XElement XelPartB)
        {
            try
            {
                // Only CtrlPersonType and CtrlPersonTypeDtl are recognised at this level; the
                // person's fields are children of CtrlPersonTypeDtl.
                foreach (XElement Element in XelPartB.Elements())
                {
                    switch (Element.Name.LocalName)
                    {
                        case "CtrlPersonType":
                            lstPartBCD[iPartBNo, 1] = Element.Value;
                            break;
                        // The fields below mirror those of an individual holder, each placed one
                        // column further right because column 1 holds CtrlPersonType.
                        case "CtrlPersonTypeDtl":

                            foreach (XElement xEleCPTD in Element.Elements())
                            {
                                switch (xEleCPTD.Name.LocalName)
                                {
                                    case "Name":
                                        // Any attribute on Name is read as nameType. With no
                                        // attributes, column 12 stays empty; if the attributes
                                        // present do not include nameType, Attribute returns null
                                        // and reading Value throws, ending the conversion.
                                        if (xEleCPTD.Attributes().Count() > 0)
                                            lstPartBCD[iPartBNo, 12] = xEleCPTD.Attribute("nameType").Value;
                                        // The outer Name element holds the name parts; a child
                                        // that is also called Name gives the full name in column
                                        // 2.
                                        foreach (XElement xEleName in xEleCPTD.Elements())
                                        {
                                            switch (xEleName.Name.LocalName)
                                            {
                                                case "Name":
                                                    lstPartBCD[iPartBNo, 2] = xEleName.Value;
                                                    break;
                                                case "PrecedingTitle":
                                                    lstPartBCD[iPartBNo, 3] = xEleName.Value;
                                                    break;
                                                case "Title":
                                                    lstPartBCD[iPartBNo, 4] = xEleName.Value;
                                                    break;
                                                case "FirstName":
                                                    lstPartBCD[iPartBNo, 5] = xEleName.Value;
                                                    break;
                                                case "MiddleName":
                                                    lstPartBCD[iPartBNo, 6] = xEleName.Value;
                                                    break;
                                                case "NamePrefix":
                                                    lstPartBCD[iPartBNo, 7] = xEleName.Value;
                                                    break;
                                                case "LastName":
                                                    lstPartBCD[iPartBNo, 8] = xEleName.Value;
                                                    break;
                                                case "GenerationIdentifier":
                                                    lstPartBCD[iPartBNo, 9] = xEleName.Value;
                                                    break;
                                                case "Suffix":
                                                    lstPartBCD[iPartBNo, 10] = xEleName.Value;
                                                    break;
                                                case "GeneralSuffix":
                                                    lstPartBCD[iPartBNo, 11] = xEleName.Value;
                                                    break;
                                            }
                                        }
                                        break;
                                    case "CustomerID":
                                        lstPartBCD[iPartBNo, 13] = xEleCPTD.Value;
                                        break;
                                    case "FathersName":
                                        lstPartBCD[iPartBNo, 14] = xEleCPTD.Value;
                                        break;
                                    case "SpouseName":
                                        lstPartBCD[iPartBNo, 15] = xEleCPTD.Value;
                                        break;
                                    case "Gender":
                                        lstPartBCD[iPartBNo, 16] = xEleCPTD.Value;
                                        break;
                                    case "PAN":
                                        lstPartBCD[iPartBNo, 17] = xEleCPTD.Value;
                                        break;
                                    case "AadhaarNum":
                                        lstPartBCD[iPartBNo, 18] = xEleCPTD.Value;
                                        break;
                                    case "IdentificationType":
                                        lstPartBCD[iPartBNo, 19] = xEleCPTD.Value;
                                        break;
                                    case "IdentificationNum":
                                        lstPartBCD[iPartBNo, 20] = xEleCPTD.Value;
                                        break;
                                    case "OccupationType":
                                        lstPartBCD[iPartBNo, 21] = xEleCPTD.Value;
                                        break;
                                    case "Occupation":
                                        lstPartBCD[iPartBNo, 22] = xEleCPTD.Value;
                                        break;
                                    case "DOB":
                                        lstPartBCD[iPartBNo, 23] = xEleCPTD.Value;
                                        break;
                                    case "Nationality":
                                        lstPartBCD[iPartBNo, 24] = xEleCPTD.Value;
                                        break;
                                    case "CountryOfRes":
                                        lstPartBCD[iPartBNo, 25] = xEleCPTD.Value;
                                        break;
                                    // BirthInfo holds place and sub-entity directly, with country
                                    // of birth and former country name one level deeper inside
                                    // CountryInfo; other children are skipped.
                                    case "BirthInfo":
                                        foreach (XElement xEleBirthDtl in xEleCPTD.Elements())
                                        {
                                            if (xEleBirthDtl.Name.LocalName == "PlaceOfBirth")
                                                lstPartBCD[iPartBNo, 26] = xEleBirthDtl.Value;
                                            else if (xEleBirthDtl.Name.LocalName == "SubEntityOfBirth")
                                                lstPartBCD[iPartBNo, 27] = xEleBirthDtl.Value;
                                            else if (xEleBirthDtl.Name.LocalName == "CountryInfo")
                                            {
                                                foreach (XElement xEleCb in xEleBirthDtl.Elements())
                                                {
                                                    if (xEleCb.Name.LocalName == "CountryOfBirth")
                                                        lstPartBCD[iPartBNo, 28] = xEleCb.Value;
                                                    else if (xEleCb.Name.LocalName == "FormerCountryName")
                                                        lstPartBCD[iPartBNo, 29] = xEleCb.Value;
                                                }
                                            }
                                        }
                                        break;
                                    // The element text is the TIN itself, and its TinIssueCountry
                                    // attribute goes in the next column.
                                    case "TIN":
                                        lstPartBCD[iPartBNo, 30] = xEleCPTD.Value;
                                        if(xEleCPTD.Attributes().Count()>0)
                                        lstPartBCD[iPartBNo, 31] = xEleCPTD.Attribute("TinIssueCountry").Value;
                                        break;
                                    // AddressType is optional; the null check leaves column 32
                                    // empty when it is missing.
                                    case "Address":
                                        if (xEleCPTD.Attribute("AddressType") != null)
                                            lstPartBCD[iPartBNo, 32] = xEleCPTD.Attribute("AddressType").Value;
                                        // Address children are read one level deep, except
                                        // AddressFix, whose street, building, suite, floor,
                                        // district and POB children fill six consecutive columns.
                                        foreach (XElement xele in xEleCPTD.Elements())
                                        {
                                            switch (xele.Name.LocalName)
                                            {
                                                // AddressFree and AddressFix have separate columns,
                                                // so an address given in both forms fills both sets
                                                // of cells.
                                                case "AddressFree":
                                                    lstPartBCD[iPartBNo, 33] = xele.Value;
                                                    break;
                                                case "AddressFix":
                                                    foreach (XElement xeleAddFix in xele.Elements())
                                                    {
                                                        switch (xeleAddFix.Name.LocalName)
                                                        {
                                                            case "Street":
                                                                lstPartBCD[iPartBNo, 34] = xeleAddFix.Value;
                                                                break;
                                                            case "BuildingIdentifier":
                                                                lstPartBCD[iPartBNo, 35] = xeleAddFix.Value;
                                                                break;
                                                            case "SuiteIdentifier":
                                                                lstPartBCD[iPartBNo, 36] = xeleAddFix.Value;
                                                                break;
                                                            case "FloorIdentifier":
                                                                lstPartBCD[iPartBNo, 37] = xeleAddFix.Value;
                                                                break;
                                                            case "DistrictName":
                                                                lstPartBCD[iPartBNo, 38] = xeleAddFix.Value;
                                                                break;
                                                            case "POB":
                                                                lstPartBCD[iPartBNo, 39] = xeleAddFix.Value;
                                                                break;

                                                        }
                                                    }
                                                    break;
                                                case "City":
                                                    lstPartBCD[iPartBNo, 40] = xele.Value;
                                                    break;
                                                case "PostCode":
                                                    lstPartBCD[iPartBNo, 41] = xele.Value;
                                                    break;
                                                case "State":
                                                    lstPartBCD[iPartBNo, 42] = xele.Value;
                                                    break;
                                                case "CountryCode":
                                                    lstPartBCD[iPartBNo, 43] = xele.Value;
                                                    break;
                                            }
                                        }
                                        break;
                                    // Only the first child of PrimaryContactNo is examined. A
                                    // PhoneNo child gives its inner STDcode and PhoneNo joined by
                                    // a hyphen, so STDcode 22 and PhoneNo 12345678 give
                                    // 22-12345678, or just the PhoneNo when there is no STDcode. A
                                    // MobileNo child gives its text, and any other first child
                                    // leaves the cell empty.
                                    case "PrimaryContactNo":
                                        if (xEleCPTD.Elements().Count() > 0)
                                        {
                                            if (xEleCPTD.Elements().First().Name.LocalName == "PhoneNo")
                                            {
                                                // First() needs a PhoneNo element inside the outer
                                                // PhoneNo; without one it throws
                                                // InvalidOperationException, which ends the
                                                // conversion in the caller's error message.
                                                if (xEleCPTD.Elements().First().Elements().Where(a => a.Name.LocalName == "STDcode").Count() > 0)
                                                    lstPartBCD[iPartBNo, 44] = xEleCPTD.Elements().First().Elements().Where(a => a.Name.LocalName == "STDcode").First().Value + "-"
                                                                             + xEleCPTD.Elements().First().Elements().Where(a => a.Name.LocalName == "PhoneNo").First().Value;
                                                else
                                                    lstPartBCD[iPartBNo, 44] = xEleCPTD.Elements().First().Elements().Where(a => a.Name.LocalName == "PhoneNo").First().Value;
                                            }
                                            else if (xEleCPTD.Elements().First().Name.LocalName == "MobileNo")
                                                lstPartBCD[iPartBNo, 44] = xEleCPTD.Elements().First().Value;
                                        }
                                        break;
                                    // Same rules as PrimaryContactNo, written to column 45.
                                    case "OtherContactNo":
                                        if (xEleCPTD.Elements().Count() > 0)
                                        {
                                            if (xEleCPTD.Elements().First().Name.LocalName == "PhoneNo")
                                            {
                                                if (xEleCPTD.Elements().First().Elements().Where(a => a.Name.LocalName == "STDcode").Count() > 0)
                                                    lstPartBCD[iPartBNo, 45] = xEleCPTD.Elements().First().Elements().Where(a => a.Name.LocalName == "STDcode").First().Value + "-"
                                                                             + xEleCPTD.Elements().First().Elements().Where(a => a.Name.LocalName == "PhoneNo").First().Value;
                                                else
                                                    lstPartBCD[iPartBNo, 45] = xEleCPTD.Elements().First().Elements().Where(a => a.Name.LocalName == "PhoneNo").First().Value;
                                            }
                                            else if (xEleCPTD.Elements().First().Name.LocalName == "MobileNo")
                                                lstPartBCD[iPartBNo, 45] = xEleCPTD.Elements().First().Value;
                                        }
                                        break;
                                    case "Remarks":
                                        lstPartBCD[iPartBNo, 46] = xEleCPTD.Value;
                                        break;
                                }
                            }

                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Passes the error back to XmlToExcelRendering, whose catch shows it and whose
                // finally still shuts Excel down.
                throw ex;
            }
        }

        /// <summary>
        /// Fills columns 1 to 33 of one legal entity row from a LegalEntityDtls element; the caller
        /// sets column 0 and advances the row counter. Most fields are flat children copied as
        /// text; only TIN, Address and the two contact numbers need more than one step.
        /// </summary>
        private static void PartBLegalEntityDtls(int iPartBNo, string[,] lstPartBLD, XElement XelPartB)
        {
            try
            {
                // Children may come in any order, since each one writes a fixed column; a repeated
                // child, such as two PAN elements, leaves the last value in the cell.
                foreach (XElement Element in XelPartB.Elements())
                {
                    switch (Element.Name.LocalName)
                    {
                        case "Name":
                            lstPartBLD[iPartBNo, 1] = Element.Value;
                            break;
                        case "NameType":
                            lstPartBLD[iPartBNo, 2] = Element.Value;
                            break;
                        case "CustomerID":
                            lstPartBLD[iPartBNo, 3] = Element.Value;
                            break;
                        case "HolderTypeUS":
                            lstPartBLD[iPartBNo, 4] = Element.Value;
                            break;
                        case "HolderTypeOthrs":
                            lstPartBLD[iPartBNo, 5] = Element.Value;
                            break;
                        case "ConstitutionType":
                            lstPartBLD[iPartBNo, 6] = Element.Value;
                            break;
                        case "DateOfIncorp":
                            lstPartBLD[iPartBNo, 7] = Element.Value;
                            break;
                        case "NatureOfBussiness":
                            lstPartBLD[iPartBNo, 8] = Element.Value;
                            break;
                        case "Code":
                            lstPartBLD[iPartBNo, 9] = Element.Value;
                            break;
                        case "PAN":
                            lstPartBLD[iPartBNo, 10] = Element.Value;
                            break;
                        case "IdentificationType":
                            lstPartBLD[iPartBNo, 11] = Element.Value;
                            break;
                        case "IdentificationNum":
                            lstPartBLD[iPartBNo, 12] = Element.Value;
                            break;
                        case "IdentifyCountry":
                            lstPartBLD[iPartBNo, 13] = Element.Value;
                            break;
                        case "IncorpPlace":
                            lstPartBLD[iPartBNo, 14] = Element.Value;
                            break;
                        case "IncorpCountry":
                            lstPartBLD[iPartBNo, 15] = Element.Value;
                            break;
                        case "CountryOfRes":
                            lstPartBLD[iPartBNo, 16] = Element.Value;
                            break;
                        case "TIN":
                            lstPartBLD[iPartBNo, 17] = Element.Value;
                            // HasAttributes is taken to mean that TinIssueCountry exists; the TIN
                            // text goes to column 17 either way.
                            if (Element.HasAttributes)
                                lstPartBLD[iPartBNo, 18] = Element.Attribute("TinIssueCountry").Value;
                            break;
                        // Same address layout as for individual and control person rows, placed in
                        // columns 19 to 30.
                        case "Address":
                            if (Element.Attribute("AddressType") != null)
                                lstPartBLD[iPartBNo, 19] = Element.Attribute("AddressType").Value;
                            foreach (XElement xele in Element.Elements())
                            {
                                switch (xele.Name.LocalName)
                                {
                                    case "AddressFree":
                                        lstPartBLD[iPartBNo, 20] = xele.Value;
                                        break;
                                    case "AddressFix":
                                        // AddressFix parts fill columns 21 to 26 in a fixed order,
                                        // whatever their order in the XML.
                                        foreach (XElement xeleAddFix in xele.Elements())
                                        {
                                            switch (xeleAddFix.Name.LocalName)
                                            {
                                                case "Street":
                                                    lstPartBLD[iPartBNo, 21] = xeleAddFix.Value;
                                                    break;
                                                case "BuildingIdentifier":
                                                    lstPartBLD[iPartBNo, 22] = xeleAddFix.Value;
                                                    break;
                                                case "SuiteIdentifier":
                                                    lstPartBLD[iPartBNo, 23] = xeleAddFix.Value;
                                                    break;
                                                case "FloorIdentifier":
                                                    lstPartBLD[iPartBNo, 24] = xeleAddFix.Value;
                                                    break;
                                                case "DistrictName":
                                                    lstPartBLD[iPartBNo, 25] = xeleAddFix.Value;
                                                    break;
                                                case "POB":
                                                    lstPartBLD[iPartBNo, 26] = xeleAddFix.Value;
                                                    break;

                                            }
                                        }
                                        break;
                                    case "City":
                                        lstPartBLD[iPartBNo, 27] = xele.Value;
                                        break;
                                    case "PostCode":
                                        lstPartBLD[iPartBNo, 28] = xele.Value;
                                        break;
                                    case "State":
                                        lstPartBLD[iPartBNo, 29] = xele.Value;
                                        break;
                                    case "CountryCode":
                                        lstPartBLD[iPartBNo, 30] = xele.Value;
                                        break;
                                }
                            }
                            break;
                        // Reads only the first child: a landline joins STDcode and PhoneNo with a
                        // hyphen, a MobileNo is copied as it stands, and anything else leaves
                        // column 31 empty.
                        case "PrimaryContactNo":
                            if (Element.Elements().Count() > 0)
                            {
                                if (Element.Elements().First().Name.LocalName == "PhoneNo")
                                {
                                    if (Element.Elements().First().Elements().Where(a => a.Name.LocalName == "STDcode").Count() > 0)
                                        lstPartBLD[iPartBNo, 31] = Element.Elements().First().Elements().Where(a => a.Name.LocalName == "STDcode").First().Value + "-"
                                                                    + Element.Elements().First().Elements().Where(a => a.Name.LocalName == "PhoneNo").First().Value;
                                    else
                                        lstPartBLD[iPartBNo, 31] = Element.Elements().First().Elements().Where(a => a.Name.LocalName == "PhoneNo").First().Value;
                                }
                                else if (Element.Elements().First().Name.LocalName == "MobileNo")
                                    lstPartBLD[iPartBNo, 31] = Element.Elements().First().Value;
                            }
                            break;
                        case "OtherContactNo":
                            if (Element.Elements().Count() > 0)
                            {
                                if (Element.Elements().First().Name.LocalName == "PhoneNo")
                                {
                                    if (Element.Elements().First().Elements().Where(a => a.Name.LocalName == "STDcode").Count() > 0)
                                        lstPartBLD[iPartBNo, 32] = Element.Elements().First().Elements().Where(a => a.Name.LocalName == "STDcode").First().Value + "-"
                                                                    + Element.Elements().First().Elements().Where(a => a.Name.LocalName == "PhoneNo").First().Value;
                                    else
                                        lstPartBLD[iPartBNo, 32] = Element.Elements().First().Elements().Where(a => a.Name.LocalName == "PhoneNo").First().Value;
                                }
                                else if (Element.Elements().First().Name.LocalName == "MobileNo")
                                    lstPartBLD[iPartBNo, 32] = Element.Elements().First().Value;
                            }
                            break;
                        case "Remarks":
                            lstPartBLD[iPartBNo, 33] = Element.Value;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors go back to the caller unchanged and end the whole conversion, not just
                // this holder's row.
                throw ex;
            }
        }

        /// <summary>
        /// Fills columns 1 to 45 of one individual holder row from an IndividualDtls element;
        /// column 0 is set by the caller. The name parts are passed on to PartBIndividualDtlsName,
        /// and the other fields are read as for control persons, each one column further left
        /// because this row has no CtrlPersonType column.
        /// </summary>
        private static void PartBIndividualDtls(int iPartBNo, string[,] lstPartBID, XElement XelPartB)
        {
            try
            {
                // Each recognised child writes one fixed column, so the children may appear in any
                // order; unknown ones are skipped.
                foreach (XElement Element in XelPartB.Elements())
                {
                    switch (Element.Name.LocalName)
                    {
                        case "Name":
                            // nameType goes in column 11, just after the ten name-part columns
                            // filled by the helper call below.
                            if (Element.HasAttributes)
                                lstPartBID[iPartBNo, 11] = Element.Attribute("nameType").Value;
                            PartBIndividualDtlsName(iPartBNo, lstPartBID, Element);
                            break;
                        case "CustomerID":
                            lstPartBID[iPartBNo, 12] = Element.Value;
                            break;
                        case "FathersName":
                            lstPartBID[iPartBNo, 13] = Element.Value;
                            break;
                        case "SpouseName":
                            lstPartBID[iPartBNo, 14] = Element.Value;
                            break;
                        case "Gender":
                            lstPartBID[iPartBNo, 15] = Element.Value;
                            break;
                        case "PAN":
                            lstPartBID[iPartBNo, 16] = Element.Value;
                            break;
                        case "AadhaarNum":
                            lstPartBID[iPartBNo, 17] = Element.Value;
                            break;
                        case "IdentificationType":
                            lstPartBID[iPartBNo, 18] = Element.Value;
                            break;
                        case "IdentificationNum":
                            lstPartBID[iPartBNo, 19] = Element.Value;
                            break;
                        case "OccupationType":
                            lstPartBID[iPartBNo, 20] = Element.Value;
                            break;
                        case "Occupation":
                            lstPartBID[iPartBNo, 21] = Element.Value;
                            break;
                        case "DOB":
                            lstPartBID[iPartBNo, 22] = Element.Value;
                            break;
                        case "Nationality":
                            lstPartBID[iPartBNo, 23] = Element.Value;
                            break;
                        case "CountryOfRes":
                            lstPartBID[iPartBNo, 24] = Element.Value;
                            break;
                        // Birth details go to columns 25 to 28: place, sub-entity, then country of
                        // birth and former country name from inside CountryInfo.
                        case "BirthInfo":
                            foreach (XElement xEleBirthDtl in Element.Elements())
                            {
                                if (xEleBirthDtl.Name.LocalName == "PlaceOfBirth")
                                    lstPartBID[iPartBNo, 25] = xEleBirthDtl.Value;
                                else if (xEleBirthDtl.Name.LocalName == "SubEntityOfBirth")
                                    lstPartBID[iPartBNo, 26] = xEleBirthDtl.Value;
                                else if (xEleBirthDtl.Name.LocalName == "CountryInfo")
                                {
                                    foreach (XElement xEleCb in xEleBirthDtl.Elements())
                                    {
                                        if (xEleCb.Name.LocalName == "CountryOfBirth")
                                            lstPartBID[iPartBNo, 27] = xEleCb.Value;
                                        else if (xEleCb.Name.LocalName == "FormerCountryName")
                                            lstPartBID[iPartBNo, 28] = xEleCb.Value;
                                    }
                                }
                            }
                            break;
                        // TIN text goes in column 29 and the issuing country from its attribute in
                        // column 30.
                        case "TIN":
                            lstPartBID[iPartBNo, 29] = Element.Value;
                            if (Element.HasAttributes)
                                lstPartBID[iPartBNo, 30] = Element.Attribute("TinIssueCountry").Value;
                            break;
                        case "Address":
                            if (Element.Attribute("AddressType") != null)
                                lstPartBID[iPartBNo, 31] = Element.Attribute("AddressType").Value;
                            foreach (XElement xele in Element.Elements())
                            {
                                switch (xele.Name.LocalName)
                                {
                                    case "AddressFree":
                                        lstPartBID[iPartBNo, 32] = xele.Value;
                                        break;
                                    case "AddressFix":
                                        // AddressFix parts fill columns 33 to 38.
                                        foreach (XElement xeleAddFix in xele.Elements())
                                        {
                                            switch (xeleAddFix.Name.LocalName)
                                            {
                                                case "Street":
                                                    lstPartBID[iPartBNo, 33] = xeleAddFix.Value;
                                                    break;
                                                case "BuildingIdentifier":
                                                    lstPartBID[iPartBNo, 34] = xeleAddFix.Value;
                                                    break;
                                                case "SuiteIdentifier":
                                                    lstPartBID[iPartBNo, 35] = xeleAddFix.Value;
                                                    break;
                                                case "FloorIdentifier":
                                                    lstPartBID[iPartBNo, 36] = xeleAddFix.Value;
                                                    break;
                                                case "DistrictName":
                                                    lstPartBID[iPartBNo, 37] = xeleAddFix.Value;
                                                    break;
                                                case "POB":
                                                    lstPartBID[iPartBNo, 38] = xeleAddFix.Value;
                                                    break;

                                            }
                                        }
                                        break;
                                    // City, PostCode, State and CountryCode are children of
                                    // Address itself, not of AddressFix, so they are matched at
                                    // this level.
                                    case "City":
                                        lstPartBID[iPartBNo, 39] = xele.Value;
                                        break;
                                    case "PostCode":
                                        lstPartBID[iPartBNo, 40] = xele.Value;
                                        break;
                                    case "State":
                                        lstPartBID[iPartBNo, 41] = xele.Value;
                                        break;
                                    case "CountryCode":
                                        lstPartBID[iPartBNo, 42] = xele.Value;
                                        break;
                                }
                            }
                            break;
                        // Same first-child rule as for control persons: a hyphen-joined STDcode
                        // and PhoneNo, the MobileNo text, or nothing.
                        case "PrimaryContactNo":
                            if (Element.Elements().Count() > 0)
                            {
                                if (Element.Elements().First().Name.LocalName == "PhoneNo")
                                {
                                    if (Element.Elements().First().Elements().Where(a => a.Name.LocalName == "STDcode").Count() > 0)
                                        lstPartBID[iPartBNo, 43] = Element.Elements().First().Elements().Where(a => a.Name.LocalName == "STDcode").First().Value + "-"
                                                                    + Element.Elements().First().Elements().Where(a => a.Name.LocalName == "PhoneNo").First().Value;
                                    else
                                        lstPartBID[iPartBNo, 43] = Element.Elements().First().Elements().Where(a => a.Name.LocalName == "PhoneNo").First().Value;
                                }
                                else if (Element.Elements().First().Name.LocalName == "MobileNo")
                                    lstPartBID[iPartBNo, 43] = Element.Elements().First().Value;
                            }
                            break;
                        case "OtherContactNo":
                            if (Element.Elements().Count() > 0)
                            {
                                if (Element.Elements().First().Name.LocalName == "PhoneNo")
                                {
                                    if (Element.Elements().First().Elements().Where(a => a.Name.LocalName == "STDcode").Count() > 0)
                                        lstPartBID[iPartBNo, 44] = Element.Elements().First().Elements().Where(a => a.Name.LocalName == "STDcode").First().Value + "-"
                                                                    + Element.Elements().First().Elements().Where(a => a.Name.LocalName == "PhoneNo").First().Value;
                                    else
                                        lstPartBID[iPartBNo, 44] = Element.Elements().First().Elements().Where(a => a.Name.LocalName == "PhoneNo").First().Value;
                                }
                                else if (Element.Elements().First().Name.LocalName == "MobileNo")
                                    lstPartBID[iPartBNo, 44] = Element.Elements().First().Value;
                            }
                            break;
                        case "Remarks":
                            lstPartBID[iPartBNo, 45] = Element.Value;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrows to the caller, where the error is shown and Excel is still closed.
                throw ex;
            }
        }

        /// <summary>
        /// Copies the children of an individual's Name element into columns 1 to 10 of the row; the
        /// caller reads the nameType attribute into column 11.
        /// </summary>
        private static void PartBIndividualDtlsName(int iPartBNo, string[,] lstPartBID, XElement XelPartBID)
        {
            try
            {
                foreach (XElement Element in XelPartBID.Elements())
                {
                    switch (Element.Name.LocalName)
                    {
                        case "Name":
                            lstPartBID[iPartBNo, 1] = Element.Value;
                            break;
                        case "PrecedingTitle":
                            lstPartBID[iPartBNo, 2] = Element.Value;
                            break;
                        case "Title":
                            lstPartBID[iPartBNo, 3] = Element.Value;
                            break;
                        case "FirstName":
                            lstPartBID[iPartBNo, 4] = Element.Value;
                            break;
                        case "MiddleName":
                            lstPartBID[iPartBNo, 5] = Element.Value;
                            break;
                        case "NamePrefix":
                            lstPartBID[iPartBNo, 6] = Element.Value;
                            break;
                        case "LastName":
                            lstPartBID[iPartBNo, 7] = Element.Value;
                            break;
                        case "GenerationIdentifier":
                            lstPartBID[iPartBNo, 8] = Element.Value;
                            break;
                        case "Suffix":
                            lstPartBID[iPartBNo, 9] = Element.Value;
                            break;
                        case "GeneralSuffix":
                            lstPartBID[iPartBNo, 10] = Element.Value;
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
        /// Writes the AccountSummDtls amounts into columns 25 to 31 of the account row. The values
        /// are copied as text from the XML with no number parsing.
        /// </summary>
        private static void PartBAccountSummDtls(string[,] lstPartBAD, int iPartBNo, XElement XelPartB)
        {
            try
            {
                // Each amount lands in a fixed column no matter where it appears among the
                // children; a missing one leaves its cell empty.
                foreach (XElement Element in XelPartB.Elements())
                {
                    switch (Element.Name.LocalName)
                    {
                        case "AccountBalance":
                            lstPartBAD[iPartBNo, 25] = Element.Value;
                            break;
                        case "IntPaidOrCred":
                            lstPartBAD[iPartBNo, 26] = Element.Value;
                            break;
                        case "DivPaidOrCred":
                            lstPartBAD[iPartBNo, 27] = Element.Value;
                            break;
                        case "SaleOfProperty":
                            lstPartBAD[iPartBNo, 28] = Element.Value;
                            break;
                        case "OthIncPaidOrCred":
                            lstPartBAD[iPartBNo, 29] = Element.Value;
                            break;
                        case "AmtCredToAcc":
                            lstPartBAD[iPartBNo, 30] = Element.Value;
                            break;
                        case "AmtDebtToAcc":
                            lstPartBAD[iPartBNo, 31] = Element.Value;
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
        /// Writes BranchDtls fields into columns 13 to 24 of the current account row, one fixed
        /// column per recognised child.
        /// </summary>
        private static void PartBBranchDtls(string[,] lstPartBAD, int iPartBNo, XElement XelPartB)
        {
            try
            {
                foreach (XElement Element in XelPartB.Elements())
                {
                    switch (Element.Name.LocalName)
                    {
                        case "BranchNumType":
                            lstPartBAD[iPartBNo, 13] = Element.Value;
                            break;
                        case "BranchRefNum":
                            lstPartBAD[iPartBNo, 14] = Element.Value;
                            break;
                        case "BranchName":
                            lstPartBAD[iPartBNo, 15] = Element.Value;
                            break;
                        // Address is taken as the element's whole text value, so any child
                        // elements it holds would be joined into one string.
                        case "Address":
                            lstPartBAD[iPartBNo, 16] = Element.Value;
                            break;
                        case "CityOrTown":
                            lstPartBAD[iPartBNo, 17] = Element.Value;
                            break;
                        case "PostalCode":
                            lstPartBAD[iPartBNo, 18] = Element.Value;
                            break;
                        case "State":
                            lstPartBAD[iPartBNo, 19] = Element.Value;
                            break;
                        case "CountryCode":
                            lstPartBAD[iPartBNo, 20] = Element.Value;
                            break;
                        case "Phone":
                            lstPartBAD[iPartBNo, 21] = Element.Value;
                            break;
                        case "MobileNo":
                            lstPartBAD[iPartBNo, 22] = Element.Value;
                            break;
                        case "Fax":
                            lstPartBAD[iPartBNo, 23] = Element.Value;
                            break;
                        case "Email":
                            lstPartBAD[iPartBNo, 24] = Element.Value;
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
        /// Writes AccountDtls fields into columns 2 to 12 of the row given by iPartBNo; columns 0
        /// and 1 come from ReportSpec in the caller.
        /// </summary>
        private static void PartBAccountDtls(string[,] lstPartBAD, int iPartBNo, XElement XelPartB)
        {
            try
            {
                // A repeated child overwrites its cell, so the last occurrence wins.
                foreach (XElement Element in XelPartB.Elements())
                {
                    switch (Element.Name.LocalName)
                    {
                        case "AcctCatg":
                            lstPartBAD[iPartBNo, 2] = Element.Value;
                            break;
                        case "AcctType":
                            lstPartBAD[iPartBNo, 3] = Element.Value;
                            break;
                        case "CurrCode":
                            lstPartBAD[iPartBNo, 4] = Element.Value;
                            break;
                        case "AccountNumber":
                            lstPartBAD[iPartBNo, 5] = Element.Value;
                            break;
                        case "AcctNumType":
                            lstPartBAD[iPartBNo, 6] = Element.Value;
                            break;
                        case "AccountHolderName":
                            lstPartBAD[iPartBNo, 7] = Element.Value;
                            break;
                        case "AcctStatus":
                            lstPartBAD[iPartBNo, 8] = Element.Value;
                            break;
                        case "AcctTreatment":
                            lstPartBAD[iPartBNo, 9] = Element.Value;
                            break;
                        case "SelfCertification":
                            lstPartBAD[iPartBNo, 10] = Element.Value;
                            break;
                        case "DocumentStatus":
                            lstPartBAD[iPartBNo, 11] = Element.Value;
                            break;
                        case "ClosureDate":
                            lstPartBAD[iPartBNo, 12] = Element.Value;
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
        /// Collects Part A into a 24-by-1 array, one entry for each cell of column B from B3 to
        /// B26, and writes it in one assignment. Entries 0–4 come from ReportingEntity, 5–12 from
        /// StatementDetails and 13–23 from PricipalOffcrDtls; a missing child leaves its entry null
        /// and its cell empty.
        /// </summary>
        private static void PartAStatementDetails(Excel.Worksheet WsPA, XElement xele)
        {
            try
            {

                // One column of 24 rows, matching the vertical range B3:B26 so that each value
                // lands on its own row.
                string[,] lstPA = new string[24, 1];

                // Only the three known groups are read, and their children are matched by local
                // name; any other child is skipped.
                foreach (XElement Element in xele.Elements())
                {
                    switch (Element.Name.LocalName)
                    {
                        case "ReportingEntity":
                            foreach (XElement xEle in Element.Elements())
                            {
                                switch (xEle.Name.LocalName)
                                {
                                    case "Name":
                                        lstPA[0, 0] = xEle.Value;
                                        break;
                                    case "ITDREIN":
                                        lstPA[1, 0] = xEle.Value;
                                        break;
                                    case "GIIN":
                                        lstPA[2, 0] = xEle.Value;
                                        break;
                                    case "RegistrationNo":
                                        lstPA[3, 0] = xEle.Value;
                                        break;
                                    case "ReportingEntityCategory":
                                        lstPA[4, 0] = xEle.Value;
                                        break;
                                }
                            }
                            break;
                        case "StatementDetails":
                            foreach (XElement xEle in Element.Elements())
                            {
                                switch (xEle.Name.LocalName)
                                {
                                    case "StatementType":
                                        lstPA[5, 0] = xEle.Value;
                                        break;
                                    case "StatementNumber":
                                        lstPA[6, 0] = xEle.Value;
                                        break;
                                    case "OrgStatementId":
                                        lstPA[7, 0] = xEle.Value;
                                        break;
                                    case "CorrectionReason":
                                        lstPA[8, 0] = xEle.Value;
                                        break;
                                    case "StatementDate":
                                        lstPA[9, 0] = xEle.Value;
                                        break;
                                    case "ReportingPeriod":
                                        lstPA[10, 0] = xEle.Value;
                                        break;
                                    case "ReportType":
                                        lstPA[11, 0] = xEle.Value;
                                        break;
                                    case "NoOfReports":
                                        lstPA[12, 0] = xEle.Value;
                                        break;
                                }
                            }
                            break;
                        // The local name is matched exactly as spelled here, so the XML must use
                        // this spelling for the principal officer details to be read.
                        case "PricipalOffcrDtls":
                            foreach (XElement xEle in Element.Elements())
                            {
                                switch (xEle.Name.LocalName)
                                {
                                    case "Name":
                                        lstPA[13, 0] = xEle.Value;
                                        break;
                                    case "Designation":
                                        lstPA[14, 0] = xEle.Value;
                                        break;
                                    case "Address":
                                        lstPA[15, 0] = xEle.Value;
                                        break;
                                    case "CityOrTown":
                                        lstPA[16, 0] = xEle.Value;
                                        break;
                                    case "PostalCode":
                                        lstPA[17, 0] = xEle.Value;
                                        break;
                                    case "State":
                                        lstPA[18, 0] = xEle.Value;
                                        break;
                                    case "CountryCode":
                                        lstPA[19, 0] = xEle.Value;
                                        break;
                                    case "Phone":
                                        lstPA[20, 0] = xEle.Value;
                                        break;
                                    case "MobileNo":
                                        lstPA[21, 0] = xEle.Value;
                                        break;
                                    case "Fax":
                                        lstPA[22, 0] = xEle.Value;
                                        break;
                                    case "Email":
                                        lstPA[23, 0] = xEle.Value;
                                        break;
                                }
                            }
                            break;
                    }
                }
                // Written once, after all children are read. If PartAStatementDetails appears
                // twice under the root, each call writes the full range, so the later section
                // replaces every cell of the earlier one.
                Excel.Range range = WsPA.get_Range("B3", "B26");
                range.Value2 = lstPA;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Copies five form fields into GenInfo cells B12:B16, building the whole column in an
        /// array first and writing it in one assignment.
        /// </summary>
        private static void Form_Details(Excel.Worksheet WsGI, XElement xele)
        {
            try
            {

                // Five rows by one column, to match the five-cell vertical range; adding a field
                // means changing both this size and the range.
                string[,] lstGI = new string[5, 1];

                foreach (XElement Element in xele.Elements())
                {
                    switch (Element.Name.LocalName)
                    {
                        case "FormName":
                            lstGI[0, 0] = Element.Value;
                            break;
                        case "Description":
                            lstGI[1, 0] = Element.Value;
                            break;
                        case "AssessmentYear":
                            lstGI[2, 0] = Element.Value;
                            break;
                        case "SchemaVer":
                            lstGI[3, 0] = Element.Value;
                            break;
                        case "FormVer":
                            lstGI[4, 0] = Element.Value;
                            break;
                    }
                }
                // A repeated Form_Details section rewrites all five cells, including empty ones.
                Excel.Range range = WsGI.get_Range("B12", "B16");
                range.Value2 = lstGI;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Copies five creation fields into GenInfo cells B3:B7; like Form_Details, it builds the
        /// column first and leaves any absent field's cell empty.
        /// </summary>
        private static void CreationInfo(Excel.Worksheet WsGI, XElement xele)
        {
            try
            {

                string[,] lstGI = new string[5, 1];

                // Each recognised child writes one fixed row of the array; unknown children are
                // skipped and a repeated one overwrites the earlier value.
                foreach (XElement Element in xele.Elements())
                {
                    switch (Element.Name.LocalName)
                    {
                        case "SWVersionNo":
                            lstGI[0, 0] = Element.Value;
                            break;
                        case "SWCreatedBy":
                            lstGI[1, 0] = Element.Value;
                            break;
                        case "XMLCreatedBy":
                            lstGI[2, 0] = Element.Value;
                            break;
                        case "XMLCreationDate":
                            lstGI[3, 0] = Element.Value;
                            break;
                        case "IntermediaryCity":
                            lstGI[4, 0] = Element.Value;
                            break;
                    }
                }
                // Five cells, matching lstGI's five rows, and placed above the Form_Details block
                // so the two never overlap.
                Excel.Range range = WsGI.get_Range("B3", "B7");
                range.Value2 = lstGI;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
