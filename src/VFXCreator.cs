/*
 * Extension that spawns the configured electro particle prefab at an object's position, plays it,
 * and plays R's electro sound at a randomized pitch.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public static class VFXCreator
{
   public static void CreateElectroZapEffect(this GameObject obj)
   {
      var prefab = CMS.GetConfig<ConfigVFXHolder>().ElectroVFX;
      var vfx = GameObject.Instantiate(prefab, obj.transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
      vfx.Play();
      // Needs R's audio to have been loaded first; otherwise ElectroSound is still null.
      R.Audio.ElectroSound.PlayAsSoundRandomPitch(0.15f);
   }
}
