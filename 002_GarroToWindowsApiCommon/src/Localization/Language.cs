/*
 * Describes a language by number, names and code, and derives its LanguageTypes value from the
 * number. ISO and MicroSoftCode read and write the same storage. Both full constructors set
 * LanguageType by casting ID. English, French and Spanish each fix an ID, Name and code but leave
 * DisplayName unset.
 */
using System.Text;
using System.Xml.Serialization;

namespace GarroTo.Windows.Api.Common.Localization
{
    /// <summary>
    /// Lets XmlSerializer write and read an English instance where a Language is declared.
    /// </summary>
    [XmlInclude(typeof(English))]
    public class Language
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string LocalizedName { get; set; }
        /// <summary>
        /// Null until LanguageType is set or first read; the getter then fills it from ID.
        /// </summary>
        private LanguageTypes? _languageType;
        
        /// <summary>
        /// Another name for MicroSoftCode: setting ISO changes MicroSoftCode, and the reverse.
        /// </summary>
        public string ISO{
            get { return this.MicroSoftCode; }
            set { this.MicroSoftCode = value; }
        }

        public LanguageTypes LanguageType
        {
            get
            {
                // Lazily casts ID to the enum, so a Language made with the parameterless
                // constructor and given an ID later still yields a value; once filled, later
                // changes to ID no longer affect it.
                if (_languageType.HasValue == false)
                    _languageType = (LanguageTypes)this.ID;

                if (_languageType.HasValue == false)
                    return LanguageTypes.Unknown;

                return _languageType.Value;
            }
            set
            {
                _languageType = value;
            }
        }
        public string MicroSoftName { get; set; }

        public string MicroSoftCode { get; set; }

        public Language(int id, string name, string iso)
        {
            this.ID = id;
            this.Name = name;
            this.ISO = iso;
            this.LanguageType = (LanguageTypes)this.ID;
        }

        public Language()
        {
        }

        public Language(int id, string name, string displayName, string localizedName, string iso)
        {
            this.ID = id;
            this.Name = name;
            this.DisplayName = displayName;
            this.LocalizedName = localizedName;
            this.ISO = iso;
            this.LanguageType = (LanguageTypes)this.ID;
        }

        /// <summary>
        /// Formats as DisplayName(ISO); for new English() DisplayName is null, so the result is
        /// (en-us).
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}({1})", this.DisplayName, this.ISO);
            return sb.ToString();
        }
    }
    public class English : Language
    {
        public English()
            : base(1, "English", "en-us")
        {
        }
    }
    public class French : Language
    {
        public French()
            : base(3, "French", "fr")
        {
        }
    }
    public class Spanish : Language
    {
        public Spanish()
            : base(2, "Spanish", "es")
        {
        }
    }
}
