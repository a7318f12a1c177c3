/*
 * Scores a swipe as the cosine between the swipe and its arrow's direction, with 0 for negative
 * values, times how close the arrow's timer was to ArrowHandler.PerfectTime.
 */
using UnityEngine;

/// <summary>
/// Rates a swipe: direction accuracy times timing accuracy, 1 at best.
/// </summary>
public static class ScoreCalculator
{
	public static float CalculateLength(Vector2 swipe, ArrowDirection direction)
	{
		int d = (int)direction;
		// Each direction becomes a grid vector: Up gives (0,1), Right (1,0) and UpLeft (-1,1). The
		// vector is divided by its length, so the sum is the swipe's projection on it.
		float x = d % 4 == 0 ? 0 : (d < 4 ? 1 : -1);
		float y = d % 4 == 2 ? 0 : (d < 2 || d > 6 ? 1 : -1);
		return (swipe.x * x + swipe.y * y) / System.MathF.Sqrt(x * x + y * y);
	}
	
	public static double CalculateResult(Arrow arrow)
	{
		float length = arrow.Swipe.magnitude;
		if(!arrow.HasSwiped || length == 0)
		{
			return 0;
		}
		float perfect = ArrowHandler.PerfectTime;
		float direction = Mathf.Max(CalculateLength(arrow.Swipe, arrow.mDirection) / length, 0);
		float timing = Mathf.Max(1 - System.Math.Abs(arrow.Timer - perfect) / perfect, 0);
		return direction * timing;
	}
}
