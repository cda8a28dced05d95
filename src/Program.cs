using System;

namespace XmlToExcel
{
    static class Program
    {
        /// <summary>
        /// Renders the XML file named by the last argument: with ClsRendering's one row per holder
        /// after -single, else with ClsRenderingMul.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            if (args[0] == "-single")
                new ClsRendering().XmlToExcelRendering(args[1]);
            else
                new ClsRenderingMul().XmlToExcelRendering(args[0]);
        }
    }
}
