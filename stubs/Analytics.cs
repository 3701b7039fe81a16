// Stand-ins for the Flurry and Google Analytics (GoogleAnalyticsV4) plug-ins, not the plug-ins
// themselves: nothing is sent anywhere; each prints what it is given.
using System;
using UnityEngine;

public class FlurryAnalytics
{
	static readonly FlurryAnalytics instance = new FlurryAnalytics();

	public static FlurryAnalytics Instance() => instance;

	public void LogEvent(string eventName) => Console.WriteLine("Flurry event: " + eventName);
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public void LogTiming(TimingHitBuilder builder) => Console.WriteLine("Google Analytics timing:" + builder.fields);

	public void LogEvent(EventHitBuilder builder) => Console.WriteLine("Google Analytics event:" + builder.fields);
}

/// <summary>Each Set records its field and returns the builder.</summary>
public abstract class HitBuilder<T> where T : HitBuilder<T>
{
	internal string fields = "";

	protected T Set(string field, object value)
	{
		fields += " " + field + "=" + value;
		return (T)this;
	}
}

public class TimingHitBuilder : HitBuilder<TimingHitBuilder>
{
	public TimingHitBuilder SetTimingCategory(string category) => Set("timingCategory", category);
	public TimingHitBuilder SetTimingInterval(long interval) => Set("timingInterval", interval);
	public TimingHitBuilder SetCampaignSource(string source) => Set("campaignSource", source);
	public TimingHitBuilder SetCampaignMedium(string medium) => Set("campaignMedium", medium);
	public TimingHitBuilder SetCampaignContent(string content) => Set("campaignContent", content);
	public TimingHitBuilder SetCampaignName(string name) => Set("campaignName", name);
}

public class EventHitBuilder : HitBuilder<EventHitBuilder>
{
	public EventHitBuilder SetEventCategory(string category) => Set("eventCategory", category);
	public EventHitBuilder SetEventAction(string action) => Set("eventAction", action);
}
