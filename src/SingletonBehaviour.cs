/*
 * Base MonoBehaviour exposing an empty virtual Init for subclasses to override.
 */
using UnityEngine;
public class SingletonBehaviour : MonoBehaviour
{
   public virtual void Init()
   {
       
   }
}
