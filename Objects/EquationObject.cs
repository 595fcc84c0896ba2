/*
 * Holds an equation's name, description and expression text, plus a separator for joining the name
 * and description in display text.
 */
namespace DR60Configurator.Objects
{
    public class EquationObject
    {
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Compares by value against string.Empty, so a null Description yields " - ", and only an
        /// exact empty string yields no separator.
        /// </summary>
        public string Separator
        {
            get
            {
                if (Description != string.Empty)
                {
                    return " - ";
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        public string ExpressionValue { get; set; }
    }
}
