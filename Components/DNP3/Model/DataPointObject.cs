/*
 * Holds the naming parts of one data attribute as plain settable strings and joins them into one
 * path string through DAText.
 */
namespace Components.DNP3.Model
{
    /// <summary>
    /// DAI Point
    /// </summary>
    public class DataPointObject
    {
        public string IEDName { get; set; }

        public string LDInst { get; set; }

        public string Prefix { get; set; }

        public string LNClass { get; set; }

        public string LNInst { get; set; }

        public string DOName { get; set; }

        public string DAName { get; set; }

        public string FC { get; set; }

        public string BDAName { get; set; }

        public string DAText
        {
            get
            {
                // IEDName and LDInst are joined with no separator before the slash. An empty
                // optional part is skipped along with its separator. For example, IED1, LD0, GGIO,
                // 1, Ind1, stVal with FC ST gives IED1LD0/GGIO1.Ind1.stVal|ST.
                string text = $"{this.IEDName}{this.LDInst}/";

                if (!string.IsNullOrEmpty(this.Prefix))
                {
                    text += this.Prefix;
                }

                // LNClass is always appended, even when it is empty; a null LNClass adds nothing.
                text += this.LNClass;

                if (!string.IsNullOrEmpty(this.LNInst))
                {
                    text += this.LNInst;
                }

                if (!string.IsNullOrEmpty(this.DOName))
                {
                    text += "." + this.DOName;
                }

                if (!string.IsNullOrEmpty(this.DAName))
                {
                    text += "." + this.DAName;
                }

                if (!string.IsNullOrEmpty(this.BDAName))
                {
                    text += "." + this.BDAName;
                }

                if (!string.IsNullOrEmpty(this.FC))
                {
                    // The FC code always goes last, after a bar, so it follows the BDAName part.
                    text += "|" + this.FC;
                }

                return text;
            }
        }
    }
}
