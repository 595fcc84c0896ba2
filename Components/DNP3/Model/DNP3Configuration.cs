/*
 * Holds the DNP3 outstation settings of a configuration, read from and written to an XML file
 * through XmlSerializer. The constructor deserializes the file into DNP3Config and calls Load,
 * which copies object variations, points and unsolicited class limits into editable collections.
 * SaveConfiguration copies those collections back into DNP3Config, and Save then serializes
 * DNP3Config to disk. Edits to the working copy therefore reach the file only if SaveConfiguration
 * runs before Save. Event class membership of points and of unsolicited messages is kept as bit
 * masks in which class n is bit n-1.
 */
namespace Components.DNP3.Model
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;
    using Components.DNP3.Util;

    /// <summary>
    /// The DNP3 file of a configuration (&lt;cid&gt;.xml). DNP3Config holds what the file holds;
    /// Objects, Points, MaxDelay and MaxEvents are its working copy, filled by Load and written
    /// back by SaveConfiguration.
    /// </summary>
    public class DNP3Configuration
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("Components.DNP3.Model.DNP3Configuration");
        private static XmlSerializer serializer = new XmlSerializer(typeof(Dnp3ConfigType));

        public string FileName { get; private set; }

        public Dnp3ConfigType DNP3Config { get; private set; }

        public Dictionary<DNP3ObjectType, Object> Objects { get; private set; }

        /// <summary>
        /// After Load this holds only the AnalogInput and BinaryInput keys. The analog list holds
        /// AnalogInputPoint instances, which SaveConfiguration relies on when it casts them.
        /// </summary>
        public Dictionary<DNP3ObjectType, List<Point>> Points { get; private set; }

        /// <summary>
        /// Index 0 is class 1.
        /// </summary>
        public int[] MaxDelay { get; private set; }

        public int[] MaxEvents { get; private set; }

        /// <summary>
        /// Reads the file; a missing or unreadable file gives the default configuration.
        /// </summary>
        public DNP3Configuration(string fileName)
        {
            FileName = fileName;
            DNP3Config = new Dnp3ConfigType();
            // DNP3Config is assigned only when Deserialize returns, so an exception leaves the
            // default object created just above.
            if (File.Exists(fileName))
            {
                try
                {
                    using (FileStream stream = File.OpenRead(fileName))
                    {
                        DNP3Config = (Dnp3ConfigType)serializer.Deserialize(stream);
                    }
                }
                catch (Exception ex)
                {
                    logger.ErrorException("Error reading the DNP3 configuration file.", ex);
                }
            }

            Load();
        }

        /// <summary>
        /// Fills the working copy from DNP3Config. Returns an error text, or null.
        /// </summary>
        public string Load()
        {
            try
            {
                // Missing Map and UnsolicitedMsg sections and missing classes are created and
                // stored back into DNP3Config, so SaveConfiguration can later write into them
                // without null checks.
                MapType map = DNP3Config.Map = DNP3Config.Map ?? new MapType();
                UnsolicitedType msg = DNP3Config.UnsolicitedMsg = DNP3Config.UnsolicitedMsg ?? new UnsolicitedType();
                ClassType[] classes = { msg.Class1 = msg.Class1 ?? new ClassType(), msg.Class2 = msg.Class2 ?? new ClassType(), msg.Class3 = msg.Class3 ?? new ClassType() };
                // These are copies, so edits to MaxDelay or MaxEvents reach the ClassType objects
                // only through SaveConfiguration.
                MaxDelay = classes.Select(c => c.maxDelay).ToArray();
                MaxEvents = classes.Select(c => c.maxEvents).ToArray();

                // Every object with variations gets an entry, with the file's variation if it has one.
                Objects = new Dictionary<DNP3ObjectType, Object>();
                // A Default of -1 marks a type with no variations. Lookup is by group number: a
                // saved object with id 30 and variation 3 gives Objects[AnalogInput] variation 3,
                // because AnalogInput is 30.
                foreach (DNP3ObjectType type in DNP3ObjectVariation.Types.Where(t => DNP3ObjectVariation.Default(t) != -1))
                {
                    ObjectType saved = map.ObjectsVariation?.Object?.FirstOrDefault(o => o.id == (int)type);
                    Objects[type] = new Object(type, saved != null ? saved.variation : DNP3ObjectVariation.Default(type));
                }

                Points = new Dictionary<DNP3ObjectType, List<Point>>();
                // A missing point list yields an empty one. Each analog point takes its mask,
                // deadband and scale from the file, which replaces the constructor's scale of 1.
                Points[DNP3ObjectType.AnalogInput] = (map.AnalogInput?.DataPoint ?? new AnalogInputPointType[0])
                    .Select(p => (Point)new AnalogInputPoint(p.DA) { eventClassMask = p.eventClassMask, Deadband = p.deadband, Scale = p.scale }).ToList();
                Points[DNP3ObjectType.BinaryInput] = (map.BinaryInput?.DataPoint ?? new DataPointType[0])
                    .Select(p => new Point(DNP3ObjectType.BinaryInput, p.DA) { eventClassMask = p.eventClassMask }).ToList();
                return null;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error loading the DNP3 configuration.", ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// Writes the working copy back into DNP3Config. Returns an error text, or null.
        /// </summary>
        public string SaveConfiguration()
        {
            try
            {
                // These sections are rebuilt from the working copy each time, so points removed
                // from the collections disappear from DNP3Config as well. Objects has no entry for
                // types without variations, so those are not written.
                DNP3Config.Map.ObjectsVariation = new ObjectsVariationType { Object = Objects.Values.Select(o => new ObjectType { id = o.Id, variation = o.Variation }).ToArray() };
                // Cast<AnalogInputPoint> throws if the analog list holds a plain Point; the catch
                // then returns the exception's message.
                DNP3Config.Map.AnalogInput = new AnalogInputPointListType
                {
                    DataPoint = Points[DNP3ObjectType.AnalogInput].Cast<AnalogInputPoint>()
                        .Select(p => new AnalogInputPointType { DA = p.DA, eventClassMask = p.eventClassMask, deadband = p.Deadband, scale = p.Scale }).ToArray()
                };
                DNP3Config.Map.BinaryInput = new DataPointListType
                {
                    DataPoint = Points[DNP3ObjectType.BinaryInput].Select(p => new DataPointType { DA = p.DA, eventClassMask = p.eventClassMask }).ToArray()
                };

                // This relies on Load having created UnsolicitedMsg and its three classes, and on
                // MaxDelay and MaxEvents still having three elements.
                UnsolicitedType msg = DNP3Config.UnsolicitedMsg;
                ClassType[] classes = { msg.Class1, msg.Class2, msg.Class3 };
                for (int i = 0; i < classes.Length; i++)
                {
                    classes[i].maxDelay = MaxDelay[i];
                    classes[i].maxEvents = MaxEvents[i];
                }

                return null;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error saving the DNP3 configuration.", ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// Writes DNP3Config, stamped with the hash of its configuration file.
        /// </summary>
        /// <param name="activeConfig">To indicate if the saved file will be the active one</param>
        public void Save(string fileName, string hash, bool activeConfig = true)
        {
            try
            {
                DNP3Config.hash = hash;
                // Serializing to memory first means the file is written only after serialization
                // succeeds. ToArray still works after the writer's disposal closes the
                // MemoryStream.
                MemoryStream buffer = new MemoryStream();
                using (StreamWriter writer = new StreamWriter(buffer))
                {
                    serializer.Serialize(writer, DNP3Config);
                }
                File.WriteAllBytes(fileName, buffer.ToArray());
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error saving the DNP3 configuration file.", ex);
                // On failure FileName is left unchanged, even when activeConfig is set.
                return;
            }

            if (activeConfig)
            {
                FileName = fileName;
            }
        }

        public void ResetToDefault()
        {
            DNP3Config = new Dnp3ConfigType();
            // Load recreates the empty sections, leaving no points and every object at its default
            // variation.
            Load();
        }

        /// <summary>
        /// Point names start with the IED name (see DataPointObject.DAText).
        /// </summary>
        public void UpdateIEDName(string oldName, string newName)
        {
            // This replaces a name prefix: with oldName "A" and newName "B", "A/x" becomes "B/x".
            // Null or non-matching names pass through unchanged.
            Func<string, string> rename = da => da != null && da.StartsWith(oldName) ? newName + da.Substring(oldName.Length) : da;
            foreach (Point point in Points.Values.SelectMany(list => list))
            {
                point.DA = rename(point.DA);
            }

            // DNP3Config is renamed too, so the new name is kept even if Save runs without
            // SaveConfiguration. Concat<DataPointType> treats the analog points as their base
            // type.
            foreach (DataPointType point in (DNP3Config.Map.AnalogInput?.DataPoint ?? new AnalogInputPointType[0]).Concat<DataPointType>(DNP3Config.Map.BinaryInput?.DataPoint ?? new DataPointType[0]))
            {
                point.DA = rename(point.DA);
            }
        }

        /// <summary>
        /// Unsolicited reporting of a class (1 to 3): bit class-1 of the event class mask.
        /// </summary>
        public bool IsUnsolicitedMsgEnabled(int dnp3Class)
        {
            return IsBitSet(DNP3Config.UnsolicitedMsg.eventClassMask, dnp3Class);
        }

        public void SetUnsolicitedMsgEnabled(int dnp3Class, bool value)
        {
            DNP3Config.UnsolicitedMsg.eventClassMask = SetBit(DNP3Config.UnsolicitedMsg.eventClassMask, dnp3Class, value);
        }

        private static bool IsBitSet(int mask, int dnp3Class)
        {
            // dnp3Class is 1-based, so class 2 tests bit value 2. For example, mask 5 (binary 101)
            // has classes 1 and 3 set and class 2 clear.
            return (mask & (1 << (dnp3Class - 1))) != 0;
        }

        private static int SetBit(int mask, int dnp3Class, bool value)
        {
            int bit = 1 << (dnp3Class - 1);
            // Setting ORs the bit in and clearing ANDs with its complement, so other classes' bits
            // are untouched; for example, clearing class 1 in mask 5 gives 4.
            return value ? mask | bit : mask & ~bit;
        }

        public class Object
        {
            public Object(DNP3ObjectType type, int variation)
            {
                Type = type;
                Variation = variation;
            }

            /// <summary>
            /// The DNP3 group number.
            /// </summary>
            public int Id
            {
                // The enum value is the group number, so Id needs no lookup, and SaveConfiguration
                // writes it as the object id.
                get { return (int)Type; }
            }

            public DNP3ObjectType Type { get; private set; }

            public int Variation { get; set; }
        }

        /// <summary>
        /// A data attribute reported as a DNP3 point, with the event classes it belongs to.
        /// </summary>
        public class Point
        {
            /// <summary>
            /// This field is internal so Load and SaveConfiguration can copy it directly; other
            /// code goes through the class-mask methods.
            /// </summary>
            internal int eventClassMask;

            /// <param name="type">Not kept: the list a point is in gives its type.</param>
            public Point(DNP3ObjectType type, string da)
            {
                DA = da;
            }

            public string DA { get; set; }

            public bool IsClassMaskEnabled(int dnp3Class)
            {
                return IsBitSet(eventClassMask, dnp3Class);
            }

            public void SetClassMask(int dnp3Class, bool value)
            {
                eventClassMask = SetBit(eventClassMask, dnp3Class, value);
            }

            public void ResetClassMask()
            {
                // Clearing the mask removes the point from every event class.
                eventClassMask = 0;
            }
        }

        public class AnalogInputPoint : Point
        {
            public AnalogInputPoint(string da) : base(DNP3ObjectType.AnalogInput, da)
            {
                // A scale of 1 applies to points created in code; Load replaces it with the file's
                // scale.
                Scale = 1;
            }

            public int Deadband { get; set; }

            public double Scale { get; set; }
        }
    }
}
