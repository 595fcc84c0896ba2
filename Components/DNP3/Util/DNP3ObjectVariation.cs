/*
 * Supplies per-object-type tables for DNP3 objects: the variations a user may pick, a default
 * variation number, a display label and the list of all object types. AllowedVariations returns
 * Info entries, and their ToString text is what a combo box lists. A type that a table does not
 * cover gets an empty list, a default of -1 or an empty label.
 */
namespace Components.DNP3.Util
{
    using System.Collections.Generic;
    using Resource = Components.DNP3.Properties.Resources;

    /// <summary>
    /// List of variations of a DNP3Object.
    /// </summary>
    public static class DNP3ObjectVariation
    {
        /// <summary>
        /// One selectable variation: Id is the variation number and Desc is its localized text.
        /// </summary>
        public class Info
        {
            public int Id { get; set; }

            public string Desc { get; set; }

            /// <summary>
            /// Returns "Id - Desc", for example "2 - " followed by the text, or just the number
            /// when Desc is null or empty.
            /// </summary>
            public override string ToString()
            {
                var descr = this.Id.ToString();
                if (!string.IsNullOrEmpty(this.Desc))
                {
                    return $"{descr} - {this.Desc}";
                }
                else
                {
                    return descr;
                }
            }

            public Info()
            {
            }
        }

        /// <summary>
        /// Builds a new list on each call, so a caller may change the list it gets. Binary inputs
        /// and binary outputs share the same two entries. Any type not listed here gets an empty
        /// list.
        /// </summary>
        public static List<Info> AllowedVariations(DNP3ObjectType type)
        {
            switch (type)
            {
                case DNP3ObjectType.BinaryInput:
                case DNP3ObjectType.BinaryOutput:
                    return new List<Info>
                    {
                        new Info() { Id = 1, Desc = Resource.Binary_Var_1 },
                        new Info() { Id = 2, Desc = Resource.Binary_Var_2 },
                    };
                case DNP3ObjectType.BinaryInputEvent:
                    return new List<Info>
                    {
                        new Info() { Id = 1, Desc = Resource.Binary_Input_Event_Var_1 },
                        new Info() { Id = 2, Desc = Resource.Binary_Input_Event_Var_2 },
                        new Info() { Id = 3, Desc = Resource.Binary_Input_Event_Var_3 },
                    };
                case DNP3ObjectType.AnalogInput:
                    return new List<Info>
                    {
                        new Info() { Id = 1, Desc = Resource.Analog_Input_Var_1 },
                        new Info() { Id = 2, Desc = Resource.Analog_Input_Var_2 },
                        new Info() { Id = 3, Desc = Resource.Analog_Input_Var_3 },
                        new Info() { Id = 4, Desc = Resource.Analog_Input_Var_4 },
                    };
                case DNP3ObjectType.AnalogInputEvent:
                    return new List<Info>
                    {
                        new Info() { Id = 1, Desc = Resource.Analog_Input_Event_Var_1 },
                        new Info() { Id = 2, Desc = Resource.Analog_Input_Event_Var_2 },
                        new Info() { Id = 3, Desc = Resource.Analog_Input_Event_Var_3 },
                        new Info() { Id = 4, Desc = Resource.Analog_Input_Event_Var_4 },
                    };
                default:
                    return new List<Info>();
            }
        }

        /// <summary>
        /// BinaryInput defaults to 1 and the other four listed types default to 2. Every other type
        /// returns -1, which matches no Id from AllowedVariations.
        /// </summary>
        public static int Default(DNP3ObjectType type)
        {
            switch (type)
            {
                case DNP3ObjectType.BinaryInput:
                    return 1;
                case DNP3ObjectType.BinaryInputEvent:
                case DNP3ObjectType.BinaryOutput:
                case DNP3ObjectType.AnalogInput:
                case DNP3ObjectType.AnalogInputEvent:
                    return 2;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Input labels come from the shared language resources and event labels from this
        /// component's resources. Binary outputs and unlisted types get an empty string.
        /// </summary>
        public static string Label(DNP3ObjectType type)
        {
            switch (type)
            {
                case DNP3ObjectType.BinaryInput:
                    return LanguageResources.Properties.Resources.Binary_Input;
                case DNP3ObjectType.BinaryInputEvent:
                    return Resource.Binary_Input_Event;
                case DNP3ObjectType.AnalogInput:
                    return LanguageResources.Properties.Resources.Analog_Input;
                case DNP3ObjectType.AnalogInputEvent:
                    return Resource.Analog_Input_Event;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the available types.
        /// </summary>
        public static List<DNP3ObjectType> Types
        {
            get
            {
                // Lists every DNP3ObjectType value in the order that Enum.GetValues returns them.
                return Utilities.Enumerators<DNP3ObjectType>();
            }
        }
    }
}
