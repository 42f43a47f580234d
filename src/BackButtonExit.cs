/*
 * On the Escape key, saves the game and shows an exit confirmation dialog. When askFirst is false,
 * it instead closes the dialog it is holding.
 */
using UnityEngine;

public class BackButtonExit : MonoBehaviour {

    public GameObject dialog;
    public bool askFirst = true;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(askFirst && dialog == null)
            {
                ModuleGameDataManager.saveGameData();
                // The returned dialog is kept so no second one opens while it is shown; its own
                // handler (askFirst off) closes it.
                dialog = Utils.showConfirmationDialog(CoreConstants.ConfirmExitGameDialogPrefab);
            }
            else if(!askFirst && dialog != null)
            {
                GameObject.Destroy(dialog);
                dialog = null;
            }
        }
    }

}
