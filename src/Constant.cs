/*
 * Holds one shared static integer, Side_max, which starts at 2 and can be reassigned.
 */
using UnityEngine;

public static class Constant {
	public static int Side_max = 2; 
}
