/*
 * Grants BMR IDs 401 through 419 at grade 10, each with a level equal to its ID.
 */
using UnityEngine;

public class TEST : MonoBehaviour
{
    public void BTN_ASD()
    {
        for (int i = 401; i <= 419; i++)
        {
            ItemCreator.GetBMR(i, 10, i);
        }
    }
}
