/*
 * Attributes that mark service classes with a display name, a description and a comma-separated
 * platform list, and mark properties as configurable settings. A service with no platform list
 * counts as available on every platform.
 */
using System;
using EVDAFEN;

[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface, Inherited=false, AllowMultiple=false)]
public sealed class ServiceAttribute : Attribute
{
	private readonly string _name;
	
	private string[] _platforms;
	
	public ServiceAttribute(string name)
	{
		_name = name;
	}
	
	public string Name
	{
		get {
			return _name;
		}
	}
	
	public string Description { get; set; }
	
	public string AvailablePlatforms
	{
		get {
			return _platforms == null ? null : string.Join(",", _platforms);
		}
		set {
			// Split on commas with no trimming, so any spaces stay part of each platform name.
			_platforms = value.Split (',');
		}
	}
	
	public bool IsAvailableOnPlatform(string pPlatform)
	{
		return _platforms == null || _platforms.Contains (pPlatform);
	}
}

[AttributeUsage (AttributeTargets.Property, Inherited=false, AllowMultiple=false)]
public sealed class ServiceConfigurableAttribute : Attribute
{
	public ServiceConfigurableAttribute()
	{
	}
}
