/*
 * Adds a space between each group of three digits, keeping any leading minus sign, for example
 * 1234567 becomes "1 234 567".
 */
using UnityEngine;

public class NumberStringFormat
{
    public static string Format(int value)
    {
        return Format(value.ToString());
    }

    public static string Format(string number)
    {
        if (number.Length < 4)
        {
            return number;
        }

        // Each pass inserts a space, which lengthens the string by one, so the step is 4. Example:
        // "1234567" gets a space at index 4 ("1234 567"), then at index 1, giving "1 234 567".
        // TrimStart stops a space from being placed right after the minus sign, so "-123" stays
        // unchanged.
        for (int currentIndex = 3; currentIndex < number.TrimStart('-').Length; number = number.Insert(number.Length - (currentIndex), " "), currentIndex += 4)
        {
        }

        return number;
    }
}
