/*
 * Tracks a memory-limit flag, turns it into an alert flag, and frees unused assets on a memory
 * warning. Awake publishes the instance in Zalnorel.Global.PC.objMemoryController, which
 * ClearMemory needs when resetMemoryState is true. Update sets the alert, and only the
 * MemoryLimitReached setter clears it.
 */
using UnityEngine;
using System.Collections;

public class MemoryController : MonoBehaviour {

    private bool _memoryLimitReached;
    public bool AlertMemoryLimitReached { get; set; }

    void Awake () {
        Zalnorel.Global.PC.objMemoryController = this;
        // The component starts disabled, so Update runs only after other code enables it.
        this.enabled = false;
        AlertMemoryLimitReached = false;
    }
	
    // Update is called once per frame
	void Update () {
        if (Zalnorel.Global.PC.objMontage != null && !Zalnorel.Global.PC.objMontage.IsLoadingObjects)
        {
            if (MemoryLimitReached && !AlertMemoryLimitReached)
            {
                AlertMemoryLimitReached = true;   
            }
        }
	}

    public bool MemoryLimitReached
    {
        get { return _memoryLimitReached; }
        set
        {
            _memoryLimitReached = value;
            // Clearing the limit also rearms the alert, so Update raises it again the next time
            // the limit is reached.
            if (!value)
            {
                AlertMemoryLimitReached = false;
            }
        }
    }

	public void receivedMemoryWarning() {
		Debug.Log("MemoryController.receivedMemoryWarning");
        Zalnorel.Tools.DbgTools.Log("MemoryController", "receivedMemoryWarning");
		StartCoroutine(ClearMemory());
	}

    //    An asynchronous Unload or UnloadUnusedAssets should be called when Loading Level for example instead of Resources.UnloadAsset for better performance https://forum.unity3d.com/threads/does-destroy-unload-assets.267637/
    public static IEnumerator ClearMemory(bool waitBeforeCleaning = false, bool resetMemoryState = false) {

		// With waitBeforeCleaning, two half-second waits come before and after the unload and
		// collection.
		if(waitBeforeCleaning)
            yield return new WaitForSeconds(0.5f);

        Resources.UnloadUnusedAssets();
		System.GC.Collect();

		if(waitBeforeCleaning)
            yield return new WaitForSeconds(0.5f);

        if (resetMemoryState)
        {
            Zalnorel.Global.PC.objMemoryController.MemoryLimitReached = false;
        }
	}
    
}
