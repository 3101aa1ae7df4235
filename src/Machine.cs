/*
 * Base class for machines; this CheckProduction overload does nothing unless a subclass overrides
 * it.
 */
using UnityEngine;

public class Machine : Objects {
    public virtual void CheckProduction(int day, int time, bool checkOnly=false)
    {

    }
}
