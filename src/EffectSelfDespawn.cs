/*
 * Returns a pooled effect to the "EffectPool" pool delay seconds after it spawns. A despawn by any
 * route cancels the pending timer and reparents the effect under its pool.
 */
using UnityEngine;
using PathologicalGames;

public class EffectSelfDespawn : MonoBehaviour {
  public float delay;

  Transform selfTrans_;
  
  void Awake () {
    selfTrans_ = transform;
  }
  
  void OnSpawned () {
    Invoke("DespawnSelf", delay);
  }

  void DespawnSelf () {
    // The check skips instances that are already back in the pool.
    if (PoolManager.Pools["EffectPool"].IsSpawned(selfTrans_)) {
      PoolManager.Pools["EffectPool"].Despawn(selfTrans_);
    }
  }

  void OnDespawned (SpawnPool pool) {
    CancelInvoke("DespawnSelf");
    selfTrans_.SetParent(pool.transform);
  }
}
