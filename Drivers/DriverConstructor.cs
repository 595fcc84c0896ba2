/*
 * Maps decimal version numbers to driver classes found by reflection, and creates instances of
 * them on request. The static constructor scans this assembly once and records each type that
 * carries the DriverInfo attribute under that attribute's version. The Create overloads look up a
 * version and build an instance from the assembly by type name. Both overloads return null when no
 * driver matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DR60DriverBase;

// ReSharper disable once CheckNamespace
namespace Drivers
{
    public static class DriverConstructor
    {
        private static Dictionary<decimal, Type> drivers;

        static DriverConstructor()
        {
            drivers = new Dictionary<decimal, Type>();
            List<Type> types;
            try
            {
                types = typeof(DriverConstructor).Assembly.GetTypes().ToList();
            }
            catch (ReflectionTypeLoadException exception)
            {
                // Types that do not load (windows without the WPF runtime) are skipped.
                types = exception.Types.Where(type => type != null).ToList();
            }
            var driverInfoType = typeof(DriverInfo);
            // Filtering first guarantees attributes[0] exists in the loop below.
            types.RemoveAll(type => type.GetCustomAttributes(driverInfoType, false).Length == 0);
            foreach (var type in types)
            {
                var attributes = type.GetCustomAttributes(driverInfoType, false);
                var attribute = attributes[0] as DriverInfo;
                // Two types declaring the same version make Add throw, which fails the static
                // constructor.
                drivers.Add(attribute.Version, type);
            }
        }

        public static IDriver Create(decimal version)
        {
            if (!drivers.ContainsKey(version))
            {
                return null;
            }

            var assembly = typeof(DriverConstructor).Assembly;
            var type = drivers[version];
            var fullTypeName = $"{type.Namespace}.{type.Name}";
            // The as cast yields null when the created type does not implement IDriver.
            return assembly.CreateInstance(fullTypeName) as IDriver;
        }

        public static IDriver Create(decimal? version)
        {
            // A missing version is treated like an unknown one and yields null.
            if (!version.HasValue)
            {
                return null;
            }

            return Create(version.Value);
        }
    }
}
