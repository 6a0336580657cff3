/*
 * Wraps strings in Unity rich-text tags for styled log or UI text. The calls chain, so
 * "Hi".Bold().Sized(14) gives <size=14><b>Hi</b></size>.
 */
using UnityEngine;

public static class StringLoggingExtensions {

	public static string Colored(this string message, Colors color)
	{
		// The enum member's name is written as the color value.
		return string.Format("<color={0}>{1}</color>", color.ToString(), message);
	}
	
	public static string Colored(this string message, string colorCode)
	{
		return string.Format("<color={0}>{1}</color>", colorCode, message);
	}
	
	public static string Sized(this string message, int size)
	{
		return string.Format("<size={0}>{1}</size>", size, message);

	}
	
	public static string Bold(this string message)
	{
		return string.Format("<b>{0}</b>", message);
	}
	
	public static string Italics(this string message)
	{
		return string.Format("<i>{0}</i>", message);
	}
}
