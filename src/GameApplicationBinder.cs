using DeepThought;
using UnityEngine;

public class GameApplicationBinder : DeepThoughtApplicationBinder
{
    public FontPack[] fonts;

    protected override void BindApplicationNeurons()
    {
        base.BindApplicationNeurons();

        //Add game facades
        NeuronFactoryStore.add<GameUserAccountFacade>( "GameUserAccountFacade" );
        //Add save repositories
        NeuronFactoryStore.add<SaveDataFacade>( "SaveDataFacade" );
		//Add Game data repository
        NeuronFactoryStore.add<GameDataFacade>( "GameDataFacade" ); //global in game data syncing
        NeuronFactoryStore.add<AchievementSystem>( "AchievementSystem" );


        Debug.Log( "Game application Neurons added to Neuron Factory" );

        GUIFont.StaticInitialise( -1, fonts );
    }
}
