using System;

public static class FloatJiggle
{
    private static Random rand;

    public static float Jiggled(this float ff)
    {
        if (rand == null)
            rand = new Random();

        // Multiplies by a random factor from 0.9 up to 1.1, so 10 gives about 9 to 11.
        return (float)(ff * (rand.NextDouble() * 0.2f + 0.9f));
    }
}
