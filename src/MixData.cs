/// <summary>
/// One row of DB_Mix: the result weapon's ID, the cost and the four material slots (0 = unused).
/// </summary>
public class MixData
{
    public int ID;
    public int Gold;
    public int Diamond;
    public int[] Slot = new int[4];
}
