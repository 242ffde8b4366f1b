/*
 * An axis-aligned box held as two corners: Min is the left and top, Max the right and bottom, with
 * Y growing downward. Contains counts edges as inside, while Intersects needs strict overlap, so
 * shapes that only touch edges never intersect. The Rectangle overloads mirror the AABB ones.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public struct AABB
{
    public Vector2 Min;
    public Vector2 Max;

    #region Properties
    public float Left { get { return Min.X; } }
    public float Right { get { return Max.X; } }
    public float Top { get { return Min.Y; } }
    public float Bottom { get { return Max.Y; } }

    public float Width { get { return Max.X - Min.X; } }
    public float Height { get { return Max.Y - Min.Y; } }
    public Vector2 Size { get { return new Vector2(Max.X - Min.X, Max.Y - Min.Y); } }

    public float X { get { return Min.X; } }
    public float Y { get { return Min.Y; } }
    #endregion

    /// <summary>
    /// Max is pos + size, so pos (2,3) with size (4,5) gives Min (2,3) and Max (6,8).
    /// </summary>
    public AABB(Vector2 pos, Vector2 size)
    {
        Min = pos;
        Max = pos + size;
    }

    public AABB(float x, float y, float W, float H)
    {
        Min = new Vector2(x, y);
        Max = new Vector2(x + W, y + H);
    }

    // Test overlap/point
    #region Contains
    public bool Contains(Vector2 point)
    {
        // Inclusive test: in a box from (0,0) to (10,10), the point (10,5) passes every check and
        // is contained.
        if (point.X < Left) return false;
        if (point.X > Right) return false;
        if (point.Y < Top) return false;
        if (point.Y > Bottom) return false;

        return true;
    }

    public bool Contains(AABB rectangle)
    {
        if (rectangle.Left < Left) return false;
        if (rectangle.Right > Right) return false;
        if (rectangle.Top < Top) return false;
        if (rectangle.Bottom > Bottom) return false;

        return true;
    }

    public bool Contains(Rectangle rectangle)
    {
        if (rectangle.Left < Left) return false;
        if (rectangle.Right > Right) return false;
        if (rectangle.Top < Top) return false;
        if (rectangle.Bottom > Bottom) return false;

        return true;
    }
    #endregion

    // Test intersection
    #region Intersects
    public bool Intersects(Vector2 point)
    {
        // Strict test: the same point (10,5) on the right edge fails here, because Right itself is
        // excluded.
        if (point.X <= Left) return false;
        if (point.X >= Right) return false;
        if (point.Y <= Top) return false;
        if (point.Y >= Bottom) return false;

        return true;
    }

    public bool Intersects(AABB rectangle)
    {
        // A box from (10,0) to (20,10) shares only an edge with one from (0,0) to (10,10), so the
        // second check returns false.
        if (rectangle.Right <= Left) return false;
        if (rectangle.Left >= Right) return false;
        if (rectangle.Bottom <= Top) return false;
        if (rectangle.Top >= Bottom) return false;

        return true;
    }

    public bool Intersects(Rectangle rectangle)
    {
        if (rectangle.Right <= Left) return false;
        if (rectangle.Left >= Right) return false;
        if (rectangle.Bottom <= Top) return false;
        if (rectangle.Top >= Bottom) return false;

        return true;
    }
    #endregion

    // Implicit conversion to Rectangle
    public static implicit operator Rectangle(AABB value)
    {
        // Each value is cast to int, which truncates toward zero: Min (1.7,-0.5) and Max (5.6,3)
        // give X 1, Y 0, Width 3, Height 3.
        return new Rectangle((int) value.Min.X, (int) value.Min.Y, (int) (value.Max.X - value.Min.X), (int) (value.Max.Y - value.Min.Y));
    }
}
