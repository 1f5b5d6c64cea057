using UnityEngine;

public class GameSceneInitialise : MonoBehaviour
{
    #region Editor fields
    // Title save key is a string to designate to this game's save data
    public string _titleSaveKey = "yodaCron2013";
    #endregion

    public void Initialise()
    {
        Debug.Log("Setting title save key to " + _titleSaveKey);
        SaveDataFacade.TITLE_SAVE_KEY = _titleSaveKey;

        //Configure flows
        FlowLoader flowLoader = GetComponent<FlowLoader>();
        if (flowLoader != null)
            flowLoader.Initialise();

        //Logic flows to GUI 
        Facades<FlowFacade>.Instance.AddLocationChangeTarget(Facades<GUILayoutFacade>.Instance);

        //Set start location
        if (flowLoader != null)
            flowLoader.SetStartLocation();

        //Limit framerate
		Application.targetFrameRate = 30;
        if (Facades<GameDataFacade>.Instance != null)
        {
            Facades<GameDataFacade>.Instance.LoadAllData();
        }
        Facades<UserAccountFacade>.Instance.CheckSignIn();
    }
}
