/*
 * Turns a cat config into a fresh CatmanState. Base values come from CatmanData, and walk and flee
 * speeds get a per-id adjustment from the run stats. Hatters are forced to flee, with HP and a
 * soul reward scaled by the hatter multipliers.
 */
using DG.Tweening;
using UnityEngine;
public static class FabricCatman
{
    public static CatmanState CreateCatman(CMSEntity config, bool isHatter) {
        CatmanData data = config.Get<CatmanData>();
        // Both speed lookups need the id in dictCatmanMinusSpeed, and the stored value is added as
        // is.
        CatmanState state = new CatmanState()
        {
            _startConfig = config,
            isHatter = isHatter,
            isEnd = config.id == Catman.CatmanEndId,

            maxHP = data.hp,
            currentHP = data.hp,

            walkSpeed = data.walkSpeed + G.GameState.stats.dictCatmanMinusSpeed[config.id],
            pauseMin = data.pauseMin,
            pauseMax = data.pauseMax,
            wanderRadius = data.wanderRadius,
            driftRadius = data.driftRadius,

            canFlee = data.canFlee,
            fleeRadius = data.fleeRadius,
            fleeSpeed = data.fleeSpeed + G.GameState.stats.dictCatmanMinusSpeed[config.id],
            fleeStep =  data.fleeStep,

            specialReward = 0,
        };
        if (isHatter && G.GameState != null)
        {
            state.canFlee = true;
            state.maxHP *= G.GameState.stats.hatterMultHp;
            state.currentHP *= G.GameState.stats.hatterMultHp;
            // The cast truncates: 5 souls times a 1.5 multiplier gives 7.
            state.specialReward = (int)(G.GameState.stats.dictCatmanIdToSoulCount[config.id] * G.GameState.stats.hatterMultReward);
        }
     
        return state;
    }
}
