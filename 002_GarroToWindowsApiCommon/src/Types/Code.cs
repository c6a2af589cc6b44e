/*
 * Pairs an ID with a Name, and ToString returns only Name.
 */
namespace GarroTo.Windows.Api.Common.Types
{
    public class Code
    {
        public string ID { get; set; }
        public string Name { get; set; }

        public Code(){}
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// The argument named Code is stored in ID.
        /// </summary>
        public Code( string Code, string Name) 
        {
            this.ID = Code;
            this.Name = Name;
        }
    }
}
