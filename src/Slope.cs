/*
 * Data record for a slope segment: kind, start position and length, with isReverse, pile and block
 * left at false and None until set.
 */
using UnityEngine;
using System;
using LitJson;

public class Slope
{
	public Type type;
	public int start_pos;
	public int length;
	public bool isReverse;
	public Pile pile;
	public Block block;

	public enum Type
	{
		None,
		Upper,
		Lower,
		NoneJump,
		Punctuate,
		Max,
	}

	public enum Pile
	{
		None,
		Upper,
		Lower,
		Max,
	}

	public enum Block
	{
		None,
		Upper,
		Lower,
		max,
	}

	public Slope(Type type_, int start_pos_, int length_)
	{
		this.type = type_;
		this.start_pos = start_pos_;
		this.length = length_;
	}

	public int GetEndPos()
	{
		// End is inclusive: start 3 with length 4 gives 6.
		return this.start_pos + this.length - 1;
	}
}
