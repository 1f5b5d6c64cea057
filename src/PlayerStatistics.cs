/*
 * Builds one Statistic for every pairing of a statistic definition with one of its categories, for
 * a single player. Each value node is taken from the player's root node under the category name
 * and then the statistic name.
 */
#define NEURON_DEBUG

using UnityEngine;
using System.Collections.Generic;

using DeepThought;

public class PlayerStatistics
{
    public string playerName;
    public List<Statistic> playerStatistics; //represents all the statistic (categroy,data pair) a player has, whether 0 or not
    
    public Neuron playerStatsRootNuron;  //for saving purposes: Neuron XML Root that contains all the player stats for all categories

    //constructor
    public PlayerStatistics(Neuron playerStatsRootNuron, List<Neuron> allStatisticsDefinitions)
    {
        this.playerStatsRootNuron = playerStatsRootNuron;
        this.playerName = playerStatsRootNuron.getName();

        this.playerStatistics = new List<Statistic>();

        foreach (Neuron thisStatisticsDefinition in allStatisticsDefinitions) //eg distance, length, kills etc
        {
            Neuron thisCategories = thisStatisticsDefinition.getChild("categories");
            List<Neuron> allCategories = new List<Neuron>();
            thisCategories.getChildren(allCategories);

            foreach (Neuron thisCategory in allCategories)
            {
                Statistic newStatistic = new Statistic(thisStatisticsDefinition, playerName, thisCategory.getName());
                // Nesting is category first, then statistic, so a "kills" definition with category
                // "week" binds the node at root/week/kills.
                Neuron thisPlayerStatsCategories = playerStatsRootNuron.VerifyProperty(thisCategory.getName(), string.Empty);
                newStatistic.valueNueron = thisPlayerStatsCategories.VerifyProperty(thisStatisticsDefinition.getName(), string.Empty);

                playerStatistics.Add(newStatistic);
            }
        }
    }    
} // End PlayerStatistics class
