/*
 * Extension methods that wrap MiniJSON encoding and decoding.
 */
using System.Collections;
using System.Collections.Generic;

public static class MiniJsonExtensions
{
	public static string toJson( this Hashtable obj )
	{
		return MiniJSON.jsonEncode( obj );
	}


	public static string toJson( this Dictionary<string,string> obj )
	{
		return MiniJSON.jsonEncode( obj );
	}


	public static ArrayList arrayListFromJson( this string json )
	{
		// The as cast gives null when the decoded JSON is not an array; hashtableFromJson does the
		// same for non-objects.
		return MiniJSON.jsonDecode( json ) as ArrayList;
	}


	public static Hashtable hashtableFromJson( this string json )
	{
		return MiniJSON.jsonDecode( json ) as Hashtable;
	}
}
