/*
 * Collects inspector-assigned prefabs, effects, audio and road materials in one component, and
 * publishes it through a static reference set in Awake so callers can reach these assets without
 * searching the scene.
 */
using UnityEngine;

public class XGamePrefabs : MonoBehaviour  
{
	/// <summary>
	/// Null until Awake runs; if several of these components exist, the last one to wake overwrites
	/// it.
	/// </summary>
	public static XGamePrefabs instance;

	public Object uiMatchListItem;
	public Object uiMatchListItemNew;
	public Object uiMatchDetailCarItem;
	public Object avatarItem;
	public Object brandItem;
	public GameObject battlePassItem;
	public GameObject InventoryItem;
	public GameObject InventoryModItem_Grid;
	public GameObject ActivityMatchRewardItem;

	public Object fxImpactCar;
	public Object fxImpactRoadSide;
	public Object fxDriftSmoke;
	public Object fxCrashAI;
	public Object fxCarExplosion;
	public Object fxCarSmoke;
	public Object carReflection;
	public Object maintainSmoke;
	public GameObject[] obstacleAiCar;

	public Object uiColorListItem;
	public Object uiTailListItem;

	public Object gameAudio;

	public Material roadBlockForwardMaterial;
	public Material roadBlockReverseMaterial;

	void Awake()
	{
		instance = this;
	}
}
