/*
 * Breaks an object into physics shards at start, one for each direct child. Each shard gets a
 * Rigidbody, a starting velocity, a random explosion force and torque, and a convex MeshCollider,
 * and is placed on a layer whose members ignore each other. Update then counts down the lifetime,
 * shrinks the shards in its final ScaleTime fraction and adds GravityForce to each shard every
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShatteredObjectController : MonoBehaviour
{
    public string PhysicsLayer;

    public Vector3 StartVelocity;
    public float ExplosionRadius;
    public float ExplosionUpward;
    public float ExplosionTorque;

    /// <summary>
    /// Lower and upper bound of the random explosion force, as x and y.
    /// </summary>
    public Vector2 ExplosionPower;
    /// <summary>
    /// Offset from this object's position where the explosion is centred.
    /// </summary>
    public Vector3 ExplosionPoint;

    public Vector3 GravityForce;
    public float LifeTime = 3f;
    public float ScaleTime = 0.1f;
    private float _lifeTime;

    readonly List<Rigidbody> _shards = new List<Rigidbody>();

    public void Start()
    {
        var layer = LayerMask.NameToLayer(this.PhysicsLayer);

        foreach (Transform shard in this.transform)
        {
            var body = shard.gameObject.AddComponent<Rigidbody>();
            body.velocity = this.StartVelocity;
            body.AddExplosionForce(Random.Range(this.ExplosionPower.x, this.ExplosionPower.y), this.transform.position + this.ExplosionPoint, this.ExplosionRadius, this.ExplosionUpward);
            body.AddTorque(new Vector3(Random.Range(-this.ExplosionTorque, this.ExplosionTorque), Random.Range(-this.ExplosionTorque, this.ExplosionTorque), Random.Range(-this.ExplosionTorque, this.ExplosionTorque)));

            var coll = shard.gameObject.AddComponent<MeshCollider>();
            // Unity requires a MeshCollider to be convex before it can sit on a non-kinematic
            // Rigidbody.
            coll.convex = true;

            shard.gameObject.layer = layer; //no collision even if meshcoll doesn't allow it
            // This setting is project-wide, so any other object on the same layer also stops
            // colliding with it.
            Physics.IgnoreLayerCollision(layer, layer);

            this._shards.Add(body);
        }

        this._lifeTime = this.LifeTime;
    }

    public void Update()
    {
        // The 0.001 floor keeps the shrink scale above zero. The shards never vanish completely
        // and are not destroyed here.
        this._lifeTime = Mathf.Clamp(this._lifeTime - Time.deltaTime, 0.001f, this.LifeTime);

        foreach (var shard in this._shards)
        {
            if (this._lifeTime < this.LifeTime * this.ScaleTime)
            {
                // With LifeTime 3 and ScaleTime 0.1, shrinking starts at 0.3s left. At 0.15s left
                // the scale is 0.15 / 0.3 = 0.5.
                shard.transform.localScale = Vector3.one * (this._lifeTime / (this.LifeTime * this.ScaleTime));
            }

            //reapply gravity
            shard.AddForce(this.GravityForce);
        }
    }
}
