/*
 * Base class for components that place a game asset when they wake. Awake calls the subclass's
 * InitAsset and turns errorObject on or off to show whether it worked. A null result counts as a
 * failure only when verifyInstantiation is set. An exception also shows errorObject, is logged
 * with the hook's hierarchy path, and is rethrown.
 */
using System;
using DLAsset.Overrides;
using Photon.Pun;
using UnityEngine;

namespace DLAsset.Hooks;

public abstract class AssetHookBase : MonoBehaviour
{
    [TextArea(5, 25)]
    [Tooltip("Asset paths go here separated by a new line, the first question mark(?) character determines the end of an asset path and starts the hierarchy path, do not include \"/Resources/\" or the file extension(replace with ?).")]
    public string assetPaths = "";
    public bool verifyInstantiation = true;
    [Tooltip("This object gets activated if loading fails")]
    public GameObject errorObject;

    public abstract GameObject InitAsset();

    protected void Awake()
    {
        try
        {
            var obj = InitAsset();
            if (verifyInstantiation && !obj)
            {
                DLAsset.Logger.LogError($"Something went wrong trying to initialize asset at {transform.GetPath()}");
                errorObject?.SetActive(true);
                return;
            }
            
            errorObject?.SetActive(false);
        }
        catch (Exception)
        {
            DLAsset.Logger.LogError($"Something went wrong trying to initialize asset at {transform.GetPath()}");
            errorObject?.SetActive(true);
            throw;
        }
    }
}
