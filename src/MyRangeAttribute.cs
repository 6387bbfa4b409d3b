/*
 * Inspector range attribute that holds either an int or a float min/max pair, depending on the
 * constructor overload used; the pair that isn't set stays zero.
 */
using UnityEngine;
 
public class MyRangeAttribute : PropertyAttribute {
	private float min_f;
	private float max_f;
	private int min_i;
	private int max_i;
	
	public MyRangeAttribute ( int arg_min, int arg_max ) {
		min_i = arg_min;
		max_i = arg_max;
	}
	public MyRangeAttribute ( float arg_min, float arg_max ) {
		min_f = arg_min;
		max_f = arg_max;
	}
	
	//getter
	public float MinF {
		get{ return min_f; }
	}
	public float MaxF {
		get{ return max_f; }
	}
	public int MinI {
		get{ return min_i; }
	}
	public int MaxI {
		get{ return max_i; }
	}
}
