/// <summary>
/// Mutable integer pair with a link to another Vec2 through Child, which starts null. The static
/// Set overloads overwrite a vector's coordinates in place, from two ints or from another Vec2, and
/// leave Child untouched.
/// </summary>
public class Vec2
{
    public int x;
    public int y;
    public Vec2 Child;

    public Vec2(int x, int y)
    {
        this.x = x;
        this.y = y;
        this.Child = null;
    }

    public static void Set(Vec2 aVec2, int x, int y)
    {
        aVec2.x = x;
        aVec2.y = y;
    }

    public static void Set(Vec2 a, Vec2 b)
    {
        a.x = b.x;
        a.y = b.y;
    }
}
