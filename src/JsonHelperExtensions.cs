/*
 * Extension methods over JsonHelper that encode a Hashtable or string dictionary as JSON text and
 * decode text back. The `as` casts return null when the decoded root is another type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class JsonHelperExtensions
{
	public static string toJson( this Hashtable obj )
	{
		return JsonHelper.jsonEncode( obj );
	}


	public static string toJson( this Dictionary<string,string> obj )
	{
		return JsonHelper.jsonEncode( obj );
	}


	public static ArrayList arrayListFromJson( this string json )
	{
		return JsonHelper.jsonDecode( json ) as ArrayList;
	}


	public static Hashtable hashtableFromJson( this string json )
	{
        return JsonHelper.jsonDecode(json) as Hashtable;
    }

}
