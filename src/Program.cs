using System;

namespace XmlToExcel
{
    static class Program
    {
        /// <summary>
        /// Renders the XML file named by the first argument.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            new ClsRenderingMul().XmlToExcelRendering(args[0]);
        }
    }
}
