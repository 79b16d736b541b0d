/*
 * Models the running-cost data for a vehicle. KostenResult wraps one KostenBase, which holds tax,
 * insurance class and premium texts plus a list of KostenLaufzeit cost breakdowns. Most amounts
 * arrive as strings, and the NotMapped properties reshape that text for display without parsing
 * numbers.
 */
using Cynolin.AutoDb.Models.Apil.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Text.Json.Serialization;

namespace Cynolin.AutoDb.Models.Apil.Fahrzeug.Kosten
{
    public class KostenResult : CynolinResultBase
    {
        public KostenBase Data { get; set; }
    }

    public class KostenBase
    {
        public string CynolinPreis { get; set; }
        public string KfzSteuer { get; set; }
        public string Steuerbefreiung { get; set; }
        public string SteuerbefreiungMonate { get; set; }
        public string TkHaftpflich { get; set; }
        public string TkTeilkasko { get; set; }
        public string TkVollkasko { get; set; }
        public string BeitragHaftpflicht { get; set; }
        public string BeitragTeilkasko { get; set; }
        public string BeitragVollkasko { get; set; }
        public int Grundpreis { get; set; }
        public int StatusKosten { get; set; }
        public List<KostenLaufzeit> Kosten { get; set; }

        [NotMapped]
        public string SteuerbefreiungText => !string.IsNullOrEmpty(Steuerbefreiung) ? Steuerbefreiung : "-";

        /// <summary>
        /// Picks the first breakdown in list order. It yields null when Kosten is null or empty, so
        /// callers must check for null before reading its fields.
        /// </summary>
        [NotMapped]
        public KostenLaufzeit KostenLaufzeit => Kosten?.FirstOrDefault();

        /// <summary>
        /// Joins the classes in the order TkHaftpflich, TkVollkasko, TkTeilkasko, so 15, 20 and 18
        /// give "15/20/18". Null parts render as empty, giving "//" when all three are missing.
        /// </summary>
        [NotMapped] 
        public string Typklassen => $"{TkHaftpflich}/{TkVollkasko}/{TkTeilkasko}";
        
        /// <summary>
        /// Removes every occurrence of " Euro" including its leading space, so "120 Euro" becomes
        /// "120". A null source stays null through ?., and text without that exact substring comes
        /// back unchanged.
        /// </summary>
        [NotMapped] 
        public string KfzSteuerFormatiert => KfzSteuer?.Replace(" Euro", "");
        
        /// <summary>
        /// Same stripping as KfzSteuerFormatiert, applied to the liability premium.
        /// </summary>
        [NotMapped] 
        public string BeitragHaftpflichtFormatiert => BeitragHaftpflicht?.Replace(" Euro", "");
        
        /// <summary>
        /// Same stripping, applied to the Teilkasko premium.
        /// </summary>
        [NotMapped] 
        public string BeitragTeilkaskoFormatiert => BeitragTeilkasko?.Replace(" Euro", "");
        
        /// <summary>
        /// Same stripping, applied to the Vollkasko premium.
        /// </summary>
        [NotMapped] 
        public string BeitragVollkaskoFormatiert => BeitragVollkasko?.Replace(" Euro", "");
    }

    public class KostenLaufzeit
    {
        public int Monate { get; set; }
        public int Kilometer { get; set; }
        public string Wertverlust { get; set; }
        public string Betrieb { get; set; }
        public string Fix { get; set; }
        public string Werkstatt { get; set; }
        public string WerkstattInspektion { get; set; }
        public string WerkstattReperaturen { get; set; }
        public string WerkstattReifen { get; set; }
        public string ProMonat { get; set; }
        public string ProKilometer { get; set; }
    }
}
