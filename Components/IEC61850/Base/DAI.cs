/*
 * Typed data attribute that moves a value of type T to and from the text stored in an SCL DAI. A
 * converter is built once per T: enums are parsed by member name, and other types go through
 * Convert.ChangeType with the invariant culture. Save and CreateSCLObject write the value back as
 * invariant text.
 */
using IEC61850.SCL;
using Components.IEC61850.Util;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Components.IEC61850.Base
{
    public class DAI<T> : DABase
    {
        private static T defaultVal;
        public T val;

        private static Func<string, T> convertType;

        static DAI()
        {
            // Strings default to empty rather than null. All other types default to default(T).
            defaultVal = typeof(T) == typeof(string) ? (T)(object)string.Empty : default(T);

            if (typeof(T).BaseType == typeof(Enum))
            {
                // Enum.IsDefined with a string matches member names only, so numeric text such as
                // "1", unknown names and null all give the default.
                convertType = Value => Value != null && Enum.IsDefined(typeof(T), Value)
                    ? (T)Enum.Parse(typeof(T), Value)
                    : defaultVal;
            }
            else
            {
                // Null text gives the default. Text that cannot be parsed throws, and Load catches
                // the FormatException.
                convertType = Value => Value == null
                    ? defaultVal
                    : (T)Convert.ChangeType(Value, typeof(T), CultureInfo.InvariantCulture);
            }
        }

        public override void Load(tDOI Doi)
        {
            try
            {
                tDAI daiObject = SCLObjectManagerBase.GetDataAttribute(Doi, name);
                if (daiObject != null)
                    description = daiObject.desc;

                val = convertType(SCLObjectManagerBase.GetDataAttributeValue(Doi, name));
            }
            catch (FormatException)
            {
                // The description may already have been updated when the value falls back to the
                // default.
                val = defaultVal;
            }
        }

        public override void Save(tDOI Doi)
        {
            SCLObjectManagerBase.SetDataAttributeValue(Doi, name, Convert.ToString(val, CultureInfo.InvariantCulture));
        }

        public override tDAI CreateSCLObject(string parentsAddr, string parentsAddrKey, Dictionary<string, int> sAddrDictionary)
        {
            // Example: parent key "MMXU_A" and name "setVal" look up "MMXU_A_SETVAL_ADDR". If the
            // key is missing, sAddr keeps whatever it held before.
            string sAddrKey = string.Format("{0}_{1}_ADDR", parentsAddrKey, name).ToUpper();
            if (sAddrDictionary.ContainsKey(sAddrKey))
                sAddr = string.Format("{0}|{1}", parentsAddr, sAddrDictionary[sAddrKey]);

            // A null val writes no value text.
            return SCLObjectManagerBase.CreateDAI(name, sAddr, null, val == null ? null : Convert.ToString(val, CultureInfo.InvariantCulture), null);
        }

        public DAI(string name) : base(name) { }
    }
}
