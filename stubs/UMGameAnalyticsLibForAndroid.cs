// Stand-in for Umeng's UMGameAnalyticsLibForAndroid: the analytics agent lives on the Android side,
// which is not rebuilt; the tool only keeps the agent's class that it is handed.
using UnityEngine;

namespace UMGameAnalyticsLibForAndroid
{
	public class UMGameAnalyticsTool
	{
		static AndroidJavaClass agent;

		public static void Init(AndroidJavaClass agentClass) { agent = agentClass; }
	}
}
