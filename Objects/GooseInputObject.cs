/*
 * Plain record of one GOOSE input slot: its index, input and name, and whether it is enabled.
 */
namespace DR60Configurator.Objects
{
    public class GooseInputObject
    {
        public int Index { get; set; }
        public string Input { get; set; }
        public string Name { get; set; }
        public bool Enabled { get; set; }
    }
}
