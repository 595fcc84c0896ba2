/*
 * Holds a connection's address, protocol and nested SerialParameters, and compares instances by
 * value. GetParametersFromSettings fills this object from the shared Settings store and then has
 * Serial load its own fields. ==, Equals and GetHashCode all rest on the same three fields.
 */
using Components.Communication.Util;
using System;
using DR60Configurator.Extra;
using CommunicationProtocol = DR60Configurator.Util.CommunicationProtocol;
using System.Collections.Generic;

namespace Components.Communication.Objects
{
    public class CommunicationParameters
    {
        public static bool operator ==(CommunicationParameters x, CommunicationParameters y)
        {
            // Two nulls are equal, and a null is never equal to a non-null; otherwise the field
            // comparison in Equals decides.
            if (ReferenceEquals(x, null))
            {
                return ReferenceEquals(y, null);
            }
            return x.Equals(y);
        }

        public static bool operator !=(CommunicationParameters x, CommunicationParameters y)
        {
            return !(x == y);
        }

        public string IpAddress { get; set; }

        public CommunicationProtocol Protocol { get; set; }

        public SerialParameters Serial { get; set; }

        public CommunicationParameters()
        {
            // Serial is created here so GetParametersFromSettings and GetHashCode can use it
            // without a null check.
            Serial = new SerialParameters();
        }

        public void GetParametersFromSettings()
        {
            IpAddress = Settings.IpAddress;
            Protocol = Settings.Protocol;
            Serial.GetParametersFromSettings();
        }

        public bool Equals(CommunicationParameters other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // Serial is compared with SerialParameters' == operator, so it matches by field values
            // rather than by reference.
            return IpAddress == other.IpAddress &&
                   Protocol == other.Protocol &&
                   Serial == other.Serial;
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

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals(obj as CommunicationParameters);
        }

        public override int GetHashCode()
        {
            // Serial must be non-null here. A null IpAddress joins as an empty string, so a null
            // address, protocol text P and serial hash 7 give "_P_7". Equal objects produce the
            // same joined string and so the same hash.
            var strings = new List<string> { IpAddress, Protocol.ToString(), Serial.GetHashCode().ToString() };
            return String.Join("_", strings.ToArray()).GetHashCode();
        }
    }
}
