/*
 * Holds the device type enumeration, whose only member is DR60.
 */
using Components.Base.Objects;
using DR60Configurator.Objects;
using System;

namespace Drivers
{
	public static class Device
	{
		public enum Type
		{
			DR60
		}
	}
}
