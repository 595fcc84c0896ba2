/*
 * Enumerated value sets; some start at 0 and some at 1, and some members are aliases sharing
 * another member's number.
 */
namespace Components.IEC61850.Base.Types {
	public enum BehEnum { on = 0, blocked, test, test_blocked, off }

	/// <summary>
	/// TIME equals MS, 1, so converting 1 back to a name cannot tell which was meant.
	/// </summary>
	public enum ClcIntvTypEnum { MS = 1, PER_CYCLE, CYCLE, DAY, WEEK, MONTH, YEAR, EXTERNAL, TIME = MS }

	public enum ClcModEnum { TOTAL = 1, PERIOD, SLIDING, CURRENT_ROLLING = SLIDING }

	public enum ClcMthEnum { UNSPECIFIED = 1, TRUE_RMS, PEAK_FUNDAMENTAL, RMS_FUNDAMENTAL, MIN, MAX, AVG, SDV, PREDICTION, RATE, MINIMUM = MIN, MAXIMUM = MAX, AVERAGE = AVG, RMS = TRUE_RMS }

	public enum CtlModelEnum { status_only, direct_with_normal_security, sbo_with_normal_security, direct_with_enhanced_security, sbo_with_enhanced_security }

	public enum DbPosEnum { intermediate_state = 0, off, on, bad_state }

	public enum HealthEnum { Ok = 1, Warning, Alarm }
}
