/*
 * Defines the value sets that analytics calls take for gender, error severity, resource flow and
 * progression status. Each one starts with Undefined, and compiler warnings 162 and 219 are turned
 * off around them.
 */
using System.Diagnostics;
using UnityEngine;

namespace GameAnalyticsSDK {
	#pragma warning disable 162
	#pragma warning disable 219

	// Enums

	public enum GAGender {
		Undefined,
		male,
		female
	}
	
	public enum GAErrorSeverity {
		Undefined,	
	    Debug,
	    Info,
	    Warning,
	    Error,
	    Critical
	}
	
	public enum GAResourceFlowType {
		Undefined,	
	    Source,
	    Sink
	}
	
	public enum GAProgressionStatus {
		Undefined,	
	    Start,
	    Complete,
	    Fail
	}
	
	#pragma warning restore 162
	#pragma warning restore 219
}
