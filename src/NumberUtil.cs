using UnityEngine;

/// <summary>
/// Utility class to for placing numbers on text
/// </summary>
public static class NumberUtil {

    /// <summary>
    /// Represents a number with an approximate string
    /// E.g.: 12345 would be shown as 12k
    /// </summary>
	public static string NumberToApproximateString(int number)
	{
		
		int referenceNumber = number;

		
		int counter = 0;
		// Negative numbers never enter the loop, so they are returned without a suffix.
		while (referenceNumber > 99)
		{
			referenceNumber = referenceNumber / 10;
			counter++;
		}
		
		string rank = string.Empty;
		
		if(counter >= 11)
		{
			rank = "T";
		}
		else if(counter >= 8)
		{
			rank = "B";
		}
		else if(counter >= 5)
		{
			rank = "M";
		}
		else if(counter >= 2)
		{
			rank = "K";
		}
		
		switch(counter % 3)
		{
			case 0:
					return referenceNumber.ToString() + rank;
			case 1:
					return (referenceNumber * 10).ToString() + rank;
			case 2:
					return (referenceNumber / 10).ToString()+"."+referenceNumber % 10 + rank;
		}
		
		return null;
	}

}
