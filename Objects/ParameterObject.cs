/*
 * A numeric setting with its allowed range, step size and unit.
 */
namespace DR60Configurator.Objects
{
    public class ParameterObject
    {
        /// <summary>
        /// Public fields, and Value is not clamped to Min and Max or rounded to StepSize.
        /// </summary>
        public decimal Value;
        public decimal Min;
        public decimal Max;
        public decimal StepSize;
        public string Unit;
    }
}
