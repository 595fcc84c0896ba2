/*
 * Finds candidate DNP3 points by walking the SCL model of every IED. The walk covers each logical
 * device's LN0 and LNs, the data objects of their LNodeType, nested sub data objects, and the
 * attributes that carry the point type's functional constraint, descending into struct types.
 * Every basic attribute whose bType passes the filter becomes one DataPointObject carrying the
 * full path from IED name to attribute. Binary inputs accept BOOLEAN, and analog inputs accept
 * FLOAT32 and any type starting with INT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.DNP3.Util;
using IEC61850.SCL;

namespace Components.DNP3.Model
{
    /// <summary>
    /// The data attributes that can be DNP3 points: every basic attribute that the logical nodes'
    /// types define with the point type's FC (ST for binary inputs, MX for analog inputs).
    /// </summary>
    public static class DataPoint
    {
        public static List<DataPointObject> LoadDigitalDataPoints(OpenSCL.Object sclObject)
        {
            return Load(sclObject, DNP3ObjectType.BinaryInput, bType => bType == "BOOLEAN");
        }

        public static List<DataPointObject> LoadAnalogicDataPoints(OpenSCL.Object sclObject)
        {
            return Load(sclObject, DNP3ObjectType.AnalogInput, bType => bType == "FLOAT32" || bType.StartsWith("INT"));
        }

        private static List<DataPointObject> Load(OpenSCL.Object sclObject, DNP3ObjectType type, Func<string, bool> isPointType)
        {
            List<DataPointObject> list = new List<DataPointObject>();
            tDataTypeTemplates templates = sclObject.Configuration.DataTypeTemplates;
            // DNP3Point.FC returns the constraint as text, which must match a tFCEnum member name
            // or Enum.Parse throws.
            tFCEnum fc = (tFCEnum)Enum.Parse(typeof(tFCEnum), DNP3Point.FC(type));
            foreach (tIED ied in sclObject.Devices)
            {
                // Only the first access point of each IED is searched.
                foreach (tLDevice lDevice in ied.AccessPoint[0].Server.LDevice)
                {
                    // LN0 comes first and is a tAnyLN but not a tLN, so ln is null for it. The LN0
                    // class and instance are then used, and Prefix stays null.
                    List<tAnyLN> nodes = new List<tAnyLN> { lDevice.LN0 };
                    nodes.AddRange(lDevice.LN ?? new tLN[0]);
                    foreach (tAnyLN node in nodes)
                    {
                        tLN ln = node as tLN;
                        // A node whose lnType has no matching template contributes no points.
                        tLNodeType lnType = templates.LNodeType.FirstOrDefault(t => t.id == node.lnType);
                        foreach (tDO dataObject in lnType?.DO ?? new tDO[0])
                        {
                            // This object serves as a template and is never added itself. LoadDO
                            // and LoadDA copy it through With at each path step, so sibling
                            // branches do not overwrite each other's names.
                            DataPointObject point = new DataPointObject
                            {
                                IEDName = ied.name,
                                LDInst = lDevice.inst,
                                Prefix = ln?.prefix,
                                LNClass = ln != null ? ln.lnClass : lDevice.LN0.lnClass,
                                LNInst = ln != null ? ln.inst : lDevice.LN0.inst,
                                DOName = dataObject.name,
                                FC = fc.ToString()
                            };
                            LoadDO(list, templates, point, dataObject.type, fc, isPointType);
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Sub data objects extend DOName ("PhV.phsA").
        /// </summary>
        private static void LoadDO(List<DataPointObject> list, tDataTypeTemplates templates, DataPointObject point, string doType, tFCEnum fc, Func<string, bool> isPointType)
        {
            tDOType type = templates.DOType.FirstOrDefault(t => t.id == doType);
            foreach (tSDO sdo in type?.SDO ?? new tSDO[0])
            {
                // Each SDO clears DAName and BDAName before its own attributes are visited.
                LoadDO(list, templates, With(point, point.DOName + "." + sdo.name, null, null), sdo.type, fc, isPointType);
            }

            // Only the data object's own attributes are filtered by FC. Attributes inside a struct
            // are then taken whatever they are, since BDAs carry no FC.
            foreach (tDA da in (type?.DA ?? new tDA[0]).Where(a => a.fc == fc))
            {
                LoadDA(list, templates, With(point, point.DOName, da.name, null), da, isPointType);
            }
        }

        /// <summary>
        /// Attributes of a structure extend BDAName ("mag.f").
        /// </summary>
        private static void LoadDA(List<DataPointObject> list, tDataTypeTemplates templates, DataPointObject point, tAbstractDataAttribute attribute, Func<string, bool> isPointType)
        {
            if (attribute.bType == "Struct")
            {
                tDAType type = templates.DAType.FirstOrDefault(t => t.id == attribute.type);
                foreach (tBDA bda in type?.BDA ?? new tBDA[0])
                {
                    // DAName stays the top-level attribute, and only the first BDA level starts
                    // BDAName fresh.
                    LoadDA(list, templates, With(point, point.DOName, point.DAName, point.BDAName == null ? bda.name : point.BDAName + "." + bda.name), bda, isPointType);
                }
            }
            else if (attribute.bType != null && isPointType(attribute.bType))
            {
                list.Add(point);
            }
        }

        private static DataPointObject With(DataPointObject point, string doName, string daName, string bdaName)
        {
            return new DataPointObject { IEDName = point.IEDName, LDInst = point.LDInst, Prefix = point.Prefix, LNClass = point.LNClass, LNInst = point.LNInst, DOName = doName, DAName = daName, BDAName = bdaName, FC = point.FC };
        }
    }
}
