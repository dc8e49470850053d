/*
 * Schedules Die four seconds after Start; Die spawns the serialized death effect at this pose and
 * destroys the object.
 */
using UnityEngine;

namespace Project.Scripts
{
    public class SanmiController : MonoBehaviour
    {
        [SerializeField] private GameObject diePs;
        // Start is called before the first frame update
        void Start()
        {
            Invoke(nameof(Die), 4);
        }

        public void Die()
        {
            Instantiate(diePs, transform.position, transform.rotation);
            Destroy(gameObject);
        }
    }
}
