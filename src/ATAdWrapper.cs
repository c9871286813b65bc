/*
 * Exposes a static entry point that takes a callback name and a message dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class ATAdWrapper {
	public static void InvokeCallback(string callback, Dictionary<string, object> msgDict) {
		
    }
}
