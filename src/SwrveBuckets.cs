/*
 * Turns an integer into a text label for the range it falls in, using buckets written as flat
 * arrays of inclusive [min, max] pairs. int.MinValue prints as "MinusInf" and int.MaxValue prints
 * as "Inf". For example, 4 in iapTimesBucket matches the pair (3, 5) and gives "3-5". A value that
 * matches no pair gives an empty string.
 */
using System;

public static class SwrveBuckets {
	/// <summary>
	/// Read only by the overload that takes a bucket index.
	/// </summary>
	public static SwrveBuckets.Bucket[] buckets;

    /// <summary>
    /// The pairs are (1,2), (3,5), (6,10) and (11,Inf), so 0 or any negative value matches nothing.
    /// </summary>
    public static SwrveBuckets.Bucket iapTimesBucket = new SwrveBuckets.Bucket(new int[] { 1, 2, 3, 5, 6, 10, 11, int.MaxValue });
    public static SwrveBuckets.Bucket instantVideoBucket = new SwrveBuckets.Bucket(new int[] { 1, 2, 3, 5, 6, 10, 11, int.MaxValue });
    /// <summary>
    /// Some neighbouring pairs share a bound, so -1 falls in both (-2,-1) and (-1,0) and ends up
    /// labelled "-1-0", because the last match wins.
    /// </summary>
    public static SwrveBuckets.Bucket timeDiffsBucket = new SwrveBuckets.Bucket(new int[] { int.MinValue, -15, -14, -13, -12, -11, -10, -9, -8, -7, -6, -5, -4, -3, -2, -1, -1, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 15, int.MaxValue });
	/// <summary>
	/// Values outside -2000..2000 and values in the gaps match no pair, and both get an empty
	/// string.
	/// </summary>
	public static SwrveBuckets.Bucket powerBucket = new SwrveBuckets.Bucket(new int[] { -2000, -201, -200, -101, -100, -51, -50, 0, 1, 50, 51, 100, 101, 200, 201, 2000});

    private static string GetBucketValue(int bucketNr, int value) {
        SwrveBuckets.Bucket bucket = buckets[bucketNr];

		return GetBucketValue(bucket, value);
	}

	private static string GetBucketValue(Bucket bucket, int value) {
		string result = System.String.Empty;
		// The index steps by two over the pairs and never breaks out early, so when pairs overlap
		// the last matching pair sets the label.
		for(int i = 0; i < bucket.bucketValues.Length; i+=2) {
            if (value >= bucket.bucketValues[i] && value <= bucket.bucketValues[i+1]) {
                string min = bucket.bucketValues[i] == int.MinValue ? "MinusInf" : bucket.bucketValues[i].ToString();
                string max = bucket.bucketValues[i + 1] == int.MaxValue ? "Inf" : bucket.bucketValues[i + 1].ToString();
                result = min + "-" + max;
			}
		}
		
		return result;
	}

    public static string GetIAPTimesBucketValue(int value) {
        return GetBucketValue(iapTimesBucket, value);
	}

    public static string GetInstantVideoBucketValue(int value) {
        return GetBucketValue(instantVideoBucket, value);
	}

    public static string GetTimeDiffBucketValue(int value) {
        return GetBucketValue(timeDiffsBucket, value);
    }

    public static string GetPowerBucketValue(int value) {
        return GetBucketValue(powerBucket, value);
    }

    [Serializable]
    public class Bucket {
		/// <summary>
		/// Read as pairs: entry i is the lower bound and entry i+1 is the upper bound, both
		/// inclusive.
		/// </summary>
		public int[] bucketValues;
			
		public Bucket(int[] bucketValues) {
			this.bucketValues = bucketValues;
		}
    }
}
