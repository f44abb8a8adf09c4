/*
 * Stores a round's settings: the constructor packs its first six floats, in order, into chances
 * and its last three ints into numbers.
 */
using System;

[Serializable]
public class RoundParams {

	/// <summary>
	/// Six chances that add up to 1.
	/// </summary>
	public float[] chances;
	public int[] numbers;

	public RoundParams(float chance0, float chance1, float chance2, float chance3, float chance4, float chance5,
		int number0, int number1, int number2) {
		chances = new float[] {chance0, chance1, chance2, chance3, chance4, chance5};
		numbers = new int[] {number0, number1, number2};
	}
}
