// Stand-in for the publisher's AMUtils.AMConfigsParser (build parameters baked in at build time): only
// AMBuildParamsInside.build_type, which GCCStaticData.GetMod reads ("release" sends mode "live", else "test").
using System;

namespace AMUtils
{
	public class AMConfigsParser
	{
		public class AMBuildParamsInside
		{
			/// <summary>From the environment variable GAME_BUILD_TYPE; "release" when it is not set.</summary>
			public static string build_type = Environment.GetEnvironmentVariable("GAME_BUILD_TYPE") ?? "release";
		}
	}
}
