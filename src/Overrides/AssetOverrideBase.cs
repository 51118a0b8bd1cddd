/*
 * Base class for one change to an object in a copied prefab. ApplyOverride turns any exception
 * from Override into a logged error and a false result.
 */
using System;
using UnityEngine;

namespace DLAsset.Overrides;

public abstract class AssetOverrideBase : MonoBehaviour
{
    protected abstract bool Override(GameObject original);

    public bool ApplyOverride(GameObject original)
    {
        try
        {
            return Override(original);
        }
        catch (Exception e)
        {
            DLAsset.Logger.LogError(e);
            return false;
        }
    }
}
