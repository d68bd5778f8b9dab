/*
 * Converts doses between XML with one element per time of day and a DSSN string of four amounts
 * joined by "+", plus the short code that the Kortdoser table maps to that string. GetDssnKortdose
 * reads the XML into a DSSN and looks up its code, and GetStructuredDose turns a code back into
 * XML. Both methods use the same Tider order and code table.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Alvitia.DoseConverter.DataModel.Stds;

namespace Alvitia.DoseConverter
{
    public enum DssnKortdoseResult
    {
        Ok,
        NoKortdose
    }

    public class DssnKortdose
    {
        public DssnKortdoseResult DssnKortdoseResult { get; set; }
        public string Dssn { get; set; }
        public string Kortdose { get; set; }
    }

    public class StructuredDose
    {
        public string DoseringXml { get; set; }
    }

    public class DoseConverter
    {
        // The times of day in the order the DSSN gives their amounts.
        private static readonly string[] Tider = { "Morgen", "Middag", "Kveld", "Natt" };

        // The kortdose code list: each code and the DSSN it stands for.
        private static readonly Dictionary<string, string> Kortdoser = new Dictionary<string, string>
        {
            { "1", "1+0+0+0" },
            { "2", "1+0+1+0" },
            { "3", "1+1+1+0" },
            { "4", "1+1+1+1" },
            { "5", "0+0+0+1" }
        };

        public DssnKortdose GetDssnKortdose(string doseringXml)
        {
            // Malformed XML makes XElement.Parse throw.
            var dosering = XElement.Parse(doseringXml);
            // A time of day without a dose counts as 0.
            var dssn = string.Join("+", Tider.Select(tid => (string)dosering.Element(tid) ?? "0"));
            // An unmatched DSSN, such as "1+0+1+1", yields a default pair whose Key is null, which
            // gives NoKortdose. Matching is exact text, so "1.0" never matches "1".
            var kortdose = Kortdoser.FirstOrDefault(k => k.Value == dssn).Key;
            return new DssnKortdose
            {
                DssnKortdoseResult = kortdose == null ? DssnKortdoseResult.NoKortdose : DssnKortdoseResult.Ok,
                Dssn = dssn,
                Kortdose = kortdose
            };
        }

        /// <summary>
        /// A null kortdose or kortdose.V makes the lookup throw, and doseResultValueType supplies
        /// the Enhet attributes.
        /// </summary>
        public StructuredDose GetStructuredDose(CV kortdose, CV doseResultValueType)
        {
            // An empty or unknown code has no structure to give.
            if (!Kortdoser.TryGetValue(kortdose.V, out var dssn))
            {
                return new StructuredDose { DoseringXml = string.Empty };
            }

            // Code "2" gives "1+0+1+0", whose four parts line up with Tider by index.
            var mengder = dssn.Split('+');
            var dosering = new XElement("Dosering",
                new XElement("Enhet", new XAttribute("V", doseResultValueType.V), new XAttribute("DN", doseResultValueType.DN)),
                Tider.Select((tid, i) => new XElement(tid, mengder[i])).Where(tid => tid.Value != "0"));
            return new StructuredDose { DoseringXml = dosering.ToString() };
        }
    }
}
