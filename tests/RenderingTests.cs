/*
 * These tests run the converter end to end and check the workbook it writes. Each test writes or
 * copies a statement XML into a new temporary folder and calls Program.Main on it through one
 * shared Runner that lives in a separate application domain. It then opens the workbook saved
 * beside the XML with ClosedXML and checks particular cells. Runner also returns the captions of
 * the forms the program opened, so every test checks for a single "Info" on success or "Error" on
 * failure. Parallel runs are turned off for the assembly because every test goes through that one
 * domain and Runner.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XmlToExcel.Tests
{
    public class RenderingTests
    {
        // The program reads its settings from XmlToExcel.exe.config and finds its template below
        // AppDomain.BaseDirectory, which it expects to end with a separator as when it runs by
        // itself; so it runs here in a domain of its own, set up like the program's.
        static readonly Runner runner = (Runner)AppDomain.CreateDomain("XmlToExcel", null, new AppDomainSetup
        {
            ApplicationBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar,
            ConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XmlToExcel.exe.config"),
        }).CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);

        /// <summary>
        /// Runner derives from MarshalByRefObject, so this call goes through a proxy and
        /// Program.Main runs in the program's own domain, with its configuration file and base
        /// directory.
        /// </summary>
        static string[] Run(params string[] args) => runner.Run(args);

        /// <summary>
        /// Starts the program with the given arguments, answering each message box it shows, and
        /// returns the boxes' captions.
        /// </summary>
        public class Runner : MarshalByRefObject
        {
            /// <summary>
            /// The program runs synchronously on this thread, so nothing else can dismiss its
            /// forms. A timer on the same thread does it from inside whatever message loop the
            /// program is running when it shows a form.
            /// </summary>
            public string[] Run(string[] args)
            {
                var captions = new List<string>();
                // This is the Windows Forms timer, because System.Windows.Forms is imported and
                // System.Threading is not. Its Tick is raised through the calling thread's message
                // loop, so ticks only arrive while Main is pumping messages, such as while a modal
                // form is shown. A tick every 100 ms means a form stays open for at most about
                // that long.
                using (var timer = new Timer { Interval = 100 })
                {
                    timer.Tick += (s, e) =>
                    {
                        // The open forms are copied to a list first, because Close takes a form
                        // out of Application.OpenForms and would otherwise change the collection
                        // while it is being enumerated.
                        foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                        {
                            captions.Add(form.Text);
                            form.Close();
                        }
                    };
                    timer.Start();
                    // The timer is disposed only after Main returns, so it keeps closing forms for
                    // the whole run. The captions come back in the order the forms were found.
                    Program.Main(args);
                }
                return captions.ToArray();
            }
        }

        /// <summary>
        /// Each call creates its own random folder, so outputs from different tests never share a
        /// path. The workbook is expected at the same path with ".xlsx" in place of ".xml". An
        /// empty body gives a root element with no content.
        /// </summary>
        static string WriteXml(string body)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "statement.xml");
            File.WriteAllText(path, "<Statement>" + body + "</Statement>");
            return path;
        }

        /// <summary>
        /// The serial number goes inside ReportSpec, and the holder and control-person markup is
        /// appended unchanged after it. A test that needs several reports joins the results of
        /// several calls.
        /// </summary>
        static string Report(string slNo, string holdersAndPersons)
        {
            return "<PartBReportDetails><ReportSpec><ReportSlNo>" + slNo + "</ReportSlNo></ReportSpec>" + holdersAndPersons + "</PartBReportDetails>";
        }

        /// <summary>
        /// WriteXml is called with an empty body only to get a new folder and path. The copy has to
        /// overwrite the file that call has just written.
        /// </summary>
        static string CopyExample()
        {
            string xml = WriteXml("");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "statement.xml"), xml, true);
            return xml;
        }

        [Fact]
        public void RendersTheExampleIntoAllNineSheets()
        {
            string xml = CopyExample();

            // Passing only the path, without "-single", selects the layout that spreads repeated
            // elements over rows of the "-Mlt" sheets.
            Assert.Equal(new[] { "Info" }, Run(xml));

            // Path.ChangeExtension turns ".../statement.xml" into ".../statement.xlsx" in the same
            // folder, which is where the program is expected to save.
            using (var book = new XLWorkbook(Path.ChangeExtension(xml, ".xlsx")))
            {
                Assert.Equal("Example Software Ltd", book.Worksheet("GenInfo").Cell("B4").GetString());
                Assert.Equal("Form61B", book.Worksheet("GenInfo").Cell("B12").GetString());
                Assert.Equal("Asha Rao", book.Worksheet("Part A").Cell("B16").GetString());
                Assert.Equal("CA-000456", book.Worksheet("Part B Account").Cell("F7").GetString());
                Assert.Equal("Fort Branch", book.Worksheet("Part B Account").Cell("P6").GetString());
                Assert.Equal("CUST-001", book.Worksheet("PART-B Individual Details").Cell("B5").GetString());
                var multi = book.Worksheet("PART-B Individual Details-Mlt");
                Assert.Equal("1", multi.Cell("A6").GetString());
                Assert.Equal("Ravindra", multi.Cell("F6").GetString());
                Assert.Equal("ABCPK1234F", multi.Cell("O6").GetString());
                Assert.Equal("IN", multi.Cell("P6").GetString());
                Assert.Equal("OECD207", book.Worksheet("PART-B Legal Entity Details").Cell("C5").GetString());
                Assert.Equal("98-7654321", book.Worksheet("PART-B Legal Entity Details-Mlt").Cell("C5").GetString());
                Assert.Equal("CRS801", book.Worksheet("PART-B Control Person Dtls").Cell("B5").GetString());
                Assert.Equal("Maria", book.Worksheet("PART-B Control Person Dtls-Mlt").Cell("F5").GetString());
            }
        }

        [Fact]
        public void JoinsStdCodeAndNumberAndCopiesMobileNumbers()
        {
            // The phone number nests an STD code and a number, and it is expected to be written as
            // "22-12345678". The mobile number is copied as it is.
            const string phone = "<PhoneNo><STDcode>22</STDcode><PhoneNo>12345678</PhoneNo></PhoneNo>";
            const string mobile = "<MobileNo>9876543210</MobileNo>";
            // The legal entity takes the two kinds of number the other way round from the
            // individual and the control person. This shows that columns Q and R follow primary
            // and other contact, not phone and mobile.
            string xml = WriteXml(Report("1",
                "<AccountHolder><IndividualDtls><PrimaryContactNo>" + phone + "</PrimaryContactNo><OtherContactNo>" + mobile + "</OtherContactNo></IndividualDtls>"
                + "<LegalEntityDtls><PrimaryContactNo>" + mobile + "</PrimaryContactNo><OtherContactNo>" + phone + "</OtherContactNo></LegalEntityDtls></AccountHolder>"
                + "<ControlPersonDtls><CtrlPersonTypeDtl><PrimaryContactNo>" + phone + "</PrimaryContactNo><OtherContactNo>" + mobile + "</OtherContactNo></CtrlPersonTypeDtl></ControlPersonDtls>"));

            Assert.Equal(new[] { "Info" }, Run(xml));

            using (var book = new XLWorkbook(Path.ChangeExtension(xml, ".xlsx")))
            {
                Assert.Equal("22-12345678", book.Worksheet("PART-B Individual Details").Cell("Q5").GetString());
                Assert.Equal("9876543210", book.Worksheet("PART-B Individual Details").Cell("R5").GetString());
                Assert.Equal("9876543210", book.Worksheet("PART-B Legal Entity Details").Cell("Q5").GetString());
                Assert.Equal("22-12345678", book.Worksheet("PART-B Legal Entity Details").Cell("R5").GetString());
                Assert.Equal("22-12345678", book.Worksheet("PART-B Control Person Dtls").Cell("Q5").GetString());
                Assert.Equal("9876543210", book.Worksheet("PART-B Control Person Dtls").Cell("R5").GetString());
            }
        }

        [Fact]
        public void LinesUpMultiRowsOfOneHolderAndStartsTheNextBelowTheTallestGroup()
        {
            const string address = "<Address AddressType=\"OECD301\"><City>Pune</City></Address>";
            // In report 1 the individual has 2 names, 3 TINs and 1 address, so it fills rows 5 to
            // 7, all marked "1" in column A. Each column fills from the top and is left blank once
            // its list runs out. Report 2 starts at row 8, below the tallest group. The legal
            // entity and the control person each have 2 TINs, so their next report starts at row
            // 7.
            string xml = WriteXml(
                Report("1", "<AccountHolder><IndividualDtls><Name><FirstName>Ann</FirstName></Name><Name><FirstName>Anna</FirstName></Name>"
                    + "<Nationality>IN</Nationality><TIN>T1</TIN><TIN>T2</TIN><TIN>T3</TIN>" + address + "</IndividualDtls>"
                    + "<LegalEntityDtls><CountryOfRes>US</CountryOfRes><TIN>L1</TIN><TIN>L2</TIN>" + address + "</LegalEntityDtls></AccountHolder>"
                    + "<ControlPersonDtls><CtrlPersonTypeDtl><Name><FirstName>Cy</FirstName></Name><TIN>C1</TIN><TIN>C2</TIN>" + address + "</CtrlPersonTypeDtl></ControlPersonDtls>")
                + Report("2", "<AccountHolder><IndividualDtls><Name><FirstName>Bo</FirstName></Name></IndividualDtls>"
                    + "<LegalEntityDtls><TIN>L3</TIN></LegalEntityDtls></AccountHolder>"
                    + "<ControlPersonDtls><CtrlPersonTypeDtl><Name><FirstName>Di</FirstName></Name></CtrlPersonTypeDtl></ControlPersonDtls>"));

            Assert.Equal(new[] { "Info" }, Run(xml));

            using (var book = new XLWorkbook(Path.ChangeExtension(xml, ".xlsx")))
            {
                var individual = book.Worksheet("PART-B Individual Details-Mlt");
                Assert.Equal(new[] { "1", "Ann", "IN", "T1", "Pune" }, new[] { "A5", "F5", "M5", "O5", "Y5" }.Select(a => individual.Cell(a).GetString()));
                // Row 6 has no nationality or city, because those lists held only one entry each
                // and it went into row 5.
                Assert.Equal(new[] { "1", "Anna", "", "T2", "" }, new[] { "A6", "F6", "M6", "O6", "Y6" }.Select(a => individual.Cell(a).GetString()));
                Assert.Equal(new[] { "1", "", "T3" }, new[] { "A7", "F7", "O7" }.Select(a => individual.Cell(a).GetString()));
                Assert.Equal(new[] { "2", "Bo" }, new[] { "A8", "F8" }.Select(a => individual.Cell(a).GetString()));

                var legal = book.Worksheet("PART-B Legal Entity Details-Mlt");
                Assert.Equal(new[] { "1", "US", "L1", "Pune" }, new[] { "A5", "B5", "C5", "M5" }.Select(a => legal.Cell(a).GetString()));
                Assert.Equal(new[] { "1", "", "L2" }, new[] { "A6", "B6", "C6" }.Select(a => legal.Cell(a).GetString()));
                Assert.Equal(new[] { "2", "L3" }, new[] { "A7", "C7" }.Select(a => legal.Cell(a).GetString()));

                var person = book.Worksheet("PART-B Control Person Dtls-Mlt");
                Assert.Equal(new[] { "1", "Cy", "C1", "Pune" }, new[] { "A5", "F5", "O5", "Y5" }.Select(a => person.Cell(a).GetString()));
                Assert.Equal(new[] { "1", "", "C2" }, new[] { "A6", "F6", "O6" }.Select(a => person.Cell(a).GetString()));
                Assert.Equal(new[] { "2", "Di" }, new[] { "A7", "F7" }.Select(a => person.Cell(a).GetString()));
            }
        }

        [Fact]
        public void RendersOneWideRowPerHolderAndControlPersonWithSingle()
        {
            string xml = CopyExample();

            // "-single" comes before the path. In this mode the example is expected to give one
            // wide row per holder and per control person on the main sheets, and the "-Mlt" sheet
            // is checked to stay empty.
            Assert.Equal(new[] { "Info" }, Run("-single", xml));

            using (var book = new XLWorkbook(Path.ChangeExtension(xml, ".xlsx")))
            {
                Assert.Equal("Example Software Ltd", book.Worksheet("GenInfo").Cell("B4").GetString());
                Assert.Equal("50000", book.Worksheet("Part B Account").Cell("AF6").GetString());
                var individual = book.Worksheet("PART-B Individual Details");
                Assert.Equal(new[] { "1", "Ravindra", "22-12345678", "Two names on record" }, new[] { "A5", "E5", "AR5", "AT5" }.Select(a => individual.Cell(a).GetString()));
                Assert.Equal("Passive entity", book.Worksheet("PART-B Legal Entity Details").Cell("AH5").GetString());
                var person = book.Worksheet("PART-B Control Person Dtls");
                Assert.Equal(new[] { "2", "302-5550199", "Senior managing official" }, new[] { "A5", "AS5", "AU5" }.Select(a => person.Cell(a).GetString()));
                Assert.True(book.Worksheet("PART-B Individual Details-Mlt").IsEmpty());
            }
        }

        [Fact]
        public void SingleTakesABarePhoneNumberAndAnAddressWithoutType()
        {
            // A phone number with no STDcode is expected to be written without a dash. The
            // individual's address has no AddressType attribute and is still expected in column
            // AN.
            const string bare = "<PhoneNo><PhoneNo>12345678</PhoneNo></PhoneNo>";
            string xml = WriteXml(Report("1",
                "<AccountHolder><IndividualDtls><Address><City>Pune</City></Address><PrimaryContactNo>" + bare + "</PrimaryContactNo></IndividualDtls>"
                + "<LegalEntityDtls><OtherContactNo>" + bare + "</OtherContactNo></LegalEntityDtls></AccountHolder>"
                + "<ControlPersonDtls><CtrlPersonTypeDtl><PrimaryContactNo>" + bare + "</PrimaryContactNo></CtrlPersonTypeDtl></ControlPersonDtls>"));

            Assert.Equal(new[] { "Info" }, Run("-single", xml));

            using (var book = new XLWorkbook(Path.ChangeExtension(xml, ".xlsx")))
            {
                Assert.Equal("Pune", book.Worksheet("PART-B Individual Details").Cell("AN5").GetString());
                Assert.Equal("12345678", book.Worksheet("PART-B Individual Details").Cell("AR5").GetString());
                Assert.Equal("12345678", book.Worksheet("PART-B Legal Entity Details").Cell("AG5").GetString());
                Assert.Equal("12345678", book.Worksheet("PART-B Control Person Dtls").Cell("AS5").GetString());
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void KeepsTheSourceXmlWhenItsExtensionIsInUpperCase(bool single)
        {
            string example = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "statement.xml");
            // WriteXml is used here only to get a new folder. The upper-case file name checks that
            // replacing ".XML" with ".xlsx" leaves the source alone.
            string xml = Path.Combine(Path.GetDirectoryName(WriteXml("")), "STATEMENT.XML");
            File.Copy(example, xml);

            Assert.Equal(new[] { "Info" }, Run(single ? new[] { "-single", xml } : new[] { xml }));
            // The source text must still match the example after the run, so saving the workbook
            // must not have written over the XML.
            Assert.Equal(File.ReadAllText(example), File.ReadAllText(xml));
            using (var book = new XLWorkbook(Path.ChangeExtension(xml, ".xlsx")))
                Assert.Equal("Example Software Ltd", book.Worksheet("GenInfo").Cell("B4").GetString());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LeavesThePartBSheetsEmptyWithoutReportsHoldersOrControlPersons(bool single)
        {
            // With only CreationInfo there are no reports, holders or control persons. Both
            // layouts must still succeed and leave all four Part B sheets empty.
            string xml = WriteXml("<CreationInfo><SWVersionNo>1</SWVersionNo></CreationInfo>");

            Assert.Equal(new[] { "Info" }, Run(single ? new[] { "-single", xml } : new[] { xml }));

            using (var book = new XLWorkbook(Path.ChangeExtension(xml, ".xlsx")))
                foreach (string sheet in new[] { "Part B Account", "PART-B Individual Details", "PART-B Legal Entity Details", "PART-B Control Person Dtls" })
                    Assert.True(book.Worksheet(sheet).IsEmpty(), sheet);
        }

        [Theory]
        [InlineData(false, "<Statement><CreationInfo>")]
        [InlineData(false, null)]
        [InlineData(true, "<Statement><CreationInfo>")]
        public void ShowsTheErrorBoxAndSavesNothing(bool single, string malformed)
        {
            // The malformed rows replace this well-formed report with an unclosed fragment. The
            // null row keeps the well-formed report and still expects "Error" in the layout
            // without "-single".
            string xml = WriteXml(Report("1", "<AccountHolder><IndividualDtls><Address><City>Pune</City></Address></IndividualDtls></AccountHolder>"));
            if (malformed != null)
                File.WriteAllText(xml, malformed);

            Assert.Equal(new[] { "Error" }, Run(single ? new[] { "-single", xml } : new[] { xml }));
            // No workbook may exist after an error, so the program must not leave a partly written
            // file behind.
            Assert.False(File.Exists(Path.ChangeExtension(xml, ".xlsx")));
        }
    }
}
