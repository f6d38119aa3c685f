namespace Assets
{
    using UnityEngine;

    /// <summary>
    /// Destroys its object once CurrentDeadTime, counted up at SpeedControl times the frame time,
    /// reaches DeadTime.
    /// </summary>
    public class AutoDestruct : MonoBehaviour
    {
        public float DeadTime = 1f;
        public float CurrentDeadTime;
        public float SpeedControl = 1f;

        /// <summary>
        /// Ends a looping visual: its particle systems stop and the count runs out.
        /// </summary>
        public void Stop()
        {
            foreach (var particleSystem in this.GetComponentsInChildren<ParticleSystem>())
            {
                particleSystem.Stop();
            }

            this.CurrentDeadTime = this.DeadTime;
        }

        private void Update()
        {
            this.CurrentDeadTime += Time.deltaTime * this.SpeedControl;

            if (this.CurrentDeadTime >= this.DeadTime)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
