/*
 * Concrete structured items whose public fields become their registered children through the
 * SDIBase constructor; Load forwards to the single child and Save does nothing.
 */
using IEC61850.SCL;

namespace Components.IEC61850.Base {
    public class Vector : SDIBase {
        public AnalogueValue mag = new AnalogueValue("mag");

        public Vector(string name) : base(name) { }

        /// <summary>
        /// Loading passes through mag to its f attribute, two levels down.
        /// </summary>
        public override void Load(tDOI Doi) {
            mag.Load(Doi);
        }

        /// <summary>
        /// Left empty, so no child value is written back.
        /// </summary>
        public override void Save(tDOI Doi) {
        }

    }

    public class AnalogueValue : SDIBase {
        public DAI<float> f = new DAI<float>("f");

        public AnalogueValue(string name) : base(name) { }

        public override void Load(tDOI Doi) {
            f.Load(Doi);
        }

        public override void Save(tDOI Doi) {
        }
    }


	public class UnitSDI : SDIBase {
		public DAI<string> SIUnit = new DAI<string>("SIUnit");
		public UnitSDI(string name) : base(name) { }

        public override void Load(tDOI Doi) {
            SIUnit.Load(Doi);
        }

        public override void Save(tDOI Doi) {
        }
    }
}
