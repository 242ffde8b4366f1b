/*
 * Produces smooth, seeded gradient noise in one, two or three dimensions. The constructor fills a
 * lookup table from a seeded Random. Each Noise overload finds the integer cell that holds the
 * point and hashes the cell's corners through that table. It takes a gradient dot product at each
 * corner with Grad, then blends the results with Lerp using Fade-weighted fractions. The same seed
 * gives the same values, and the output is zero at every integer coordinate.
 */
using System;

public sealed class Perlin
{
    private readonly int[] values;
    public readonly int Seed;
    int RANDOM_SIZE = 256;

    public Perlin(int seed)
    {
        Seed = seed;
        // The 256 random bytes are stored twice, so lookups such as values[xi + 1] or values[A +
        // 1], whose index can reach 511, need no wrapping.
        values = new int[RANDOM_SIZE * 2];
        Random random = new Random(seed);
        byte[] Rand = new byte[RANDOM_SIZE];
        random.NextBytes(Rand);
        for (int i = 0; i < RANDOM_SIZE; i++)
            values[RANDOM_SIZE + i] = values[i] = Rand[i];
    }

    public float Noise(float x)
    {
        // Masking with 255 wraps the cell index, so the pattern repeats every 256 units; for x =
        // -0.5, Floor gives -1 and the mask turns it into 255.
        int xi = (int)Math.Floor(x) & (RANDOM_SIZE - 1);

        x -= (float)Math.Floor(x);
        float u = Fade(x);
        return Lerp(u, Grad(values[xi], x), Grad(values[xi + 1], x - 1));
    }

    public float Noise(float x, float y)
    {
        int xi = (int)Math.Floor(x) & (RANDOM_SIZE - 1);
        int yi = (int)Math.Floor(y) & (RANDOM_SIZE - 1);

        x -= (float)Math.Floor(x);
        y -= (float)Math.Floor(y);

        float u = Fade(x);
        float v = Fade(y);
        int A = values[xi] + yi;
        int B = values[xi + 1] + yi;
        return Lerp(v, Lerp(u, Grad(values[A], x, y), Grad(values[B], x - 1, y)),
                       Lerp(u, Grad(values[A + 1], x, y - 1), Grad(values[B + 1], x - 1, y - 1)));
    }

    public float Noise(float x, float y, float z)
    {
        int xi = (int)Math.Floor(x) & (RANDOM_SIZE - 1);
        int yi = (int)Math.Floor(y) & (RANDOM_SIZE - 1);
        int zi = (int)Math.Floor(z) & (RANDOM_SIZE - 1);

        x -= (float)Math.Floor(x);
        y -= (float)Math.Floor(y);
        z -= (float)Math.Floor(z);

        float u = Fade(x);
        float v = Fade(y);
        float w = Fade(z);

        int A = values[xi] + yi;
        int AA = values[A] + zi;
        int AB = values[A + 1] + zi;
        int B = values[xi + 1] + yi;
        int BA = values[B] + zi;
        int BB = values[B + 1] + zi;
        return Lerp(w, Lerp(v, Lerp(u, Grad(values[AA], x, y, z), Grad(values[BA], x - 1, y, z)),
                               Lerp(u, Grad(values[AB], x, y - 1, z), Grad(values[BB], x - 1, y - 1, z))),
                       Lerp(v, Lerp(u, Grad(values[AA + 1], x, y, z - 1), Grad(values[BA + 1], x - 1, y, z - 1)),
                               Lerp(u, Grad(values[AB + 1], x, y - 1, z - 1), Grad(values[BB + 1], x - 1, y - 1, z - 1))));
    }

    private static float Fade(float t)
    {
        // This is the curve 6t^5 - 15t^4 + 10t^3, which is flat at 0 and at 1, so neighbouring
        // cells join without creases; for t = 0.25 it returns about 0.1035.
        return t * t * t * (t * (t * 6 - 15) + 10);
    }

    private static float Lerp(float t, float a, float b)
    {
        return a + t * (b - a);
    }

    private static float Grad(int hash, float x)
    {
        return (hash & 1) == 0 ? x : -x;
    }

    private static float Grad(int hash, float x, float y)
    {
        int h = hash & 3;
        float u = ((h & 2) == 0) ? x : -x;
        float v = ((h & 1) == 0) ? y : -y;
        return u + v;
    }

    private static float Grad(int hash, float x, float y, float z)
    {
        int h = hash & 15;
        float u = h < 8 ? x : y;
        float v = h < 4 ? y : h == 12 || h == 14 ? x : z;
        return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
    }
}
