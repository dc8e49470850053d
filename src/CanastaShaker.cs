using DG.Tweening;
using UnityEngine;

public class CanastaShaker : MonoBehaviour
{
   Tween tween;
   public AudioClip hit;
   // Start is called before the first frame update
   void Start()
   { }


   private void OnTriggerEnter(Collider other)
   {
      if (other.CompareTag("Fish"))
      {
         GetComponent<AudioSource>().PlayOneShot(hit);
         // A new punch starts only after the last one ends, so repeated fish hits in quick
         // succession don't stack scale tweens.
         if (tween == null || !tween.IsPlaying())
         {
            tween = transform.DOPunchScale(new Vector3(.5f, .5f, .5f), 0.2f, 3, 1);
            transform.DOPunchRotation(new Vector3(.7f, .7f, .7f), 0.2f, 3, 1);
            
         }
      }
   }

   // Update is called once per frame
   void Update()
   {
   }
}
