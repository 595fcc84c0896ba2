/*
 * Holds serial-link settings as six strings, loads them from the shared Settings store and
 * compares instances by value. CommunicationParameters relies on its == operator and its hash.
 * Equal field sets give equal hashes because both are built from the same six fields.
 */
using Components.Communication.Util;
using System;
using DR60Configurator.Extra;
using System.Collections.Generic;

namespace Components.Communication.Objects
{
    public class SerialParameters
    {
        public static bool operator ==(SerialParameters x, SerialParameters y)
        {
            if (ReferenceEquals(x, null))
            {
                return ReferenceEquals(y, null);
            }
            return x.Equals(y);
        }

        public static bool operator !=(SerialParameters x, SerialParameters y)
        {
            return !(x == y);
        }

        public string DataBits { get; set; }

        public string IpAddress { get; set; }

        public string Parity { get; set; }

        public string Port { get; set; }

        public string Speed { get; set; }

        public string StopBits { get; set; }

        public void GetParametersFromSettings()
        {
            // Each field is copied unchanged from Settings. IpAddress takes the same Settings
            // value that CommunicationParameters also reads.
            DataBits = Settings.DataBits;
            IpAddress = Settings.IpAddress;
            Parity = Settings.Parity;
            Port = Settings.Port;
            Speed = Settings.Speed;
            StopBits = Settings.StopBits;
        }

        public bool Equals(SerialParameters other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // Comparison uses ordinal, case-sensitive string equality, so a null field equals only
            // another null.
            return other.DataBits == DataBits &&
                   other.IpAddress == IpAddress &&
                   other.Parity == Parity &&
                   other.Port == Port &&
                   other.Speed == Speed &&
                   other.StopBits == StopBits;
        }

        public override bool Equals(Object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj == null)
            {
                return false;
            }

            // The exact runtime type must match, so an instance of a derived type never equals a
            // base instance.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals(obj as SerialParameters);
        }

        public override int GetHashCode()
        {
            // Null fields join as empty strings, so "8", null, "None", "COM1", "9600", "1" give
            // "8__None_COM1_9600_1".
            var strings = new List<string> { DataBits, IpAddress, Parity, Port, Speed, StopBits };
            return String.Join("_", strings.ToArray()).GetHashCode();
        }
    }
}
