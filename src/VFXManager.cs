/*
 * Spawns named effect prefabs and shakes the camera. SpawnEffect finds the VFXEffect with a
 * matching name, loads prefabPath/name from Resources, places it and destroys it after
 * destroyAfter seconds. CameraShake runs a coroutine that jitters the camera around the position
 * saved in Start. The jitter shrinks linearly to nothing over the duration, and then the camera is
 * put back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VFXManager : MonoBehaviour
{
    public Camera mainCamera;
    private Vector3 camCenter;

    [Serializable]
    public class VFXEffect
    {
        public string name = "VFXName";
        public string prefabPath = "VFX";
        public float destroyAfter = 1f;

        public void Generate(Vector3 position)
        {
            // With the defaults and a name such as "ExplosionRed", this loads the Resources asset
            // "VFX/ExplosionRed".
            var obj = Instantiate(Resources.Load(string.Format("{0}/{1}", prefabPath, name), typeof(GameObject))) as GameObject;
            obj.transform.position = position;
            Destroy(obj, destroyAfter);
        }
    }
    public VFXEffect[] Effects = new VFXEffect[0];

    private static VFXManager instance = null;
    public static VFXManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<VFXManager>();
            }
            return instance;
        }
    }

    void Start()
    {
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }
        // The rest position is read once here, and every shake returns the camera to it.
        camCenter = mainCamera.transform.position;
    }
    public void SpawnEffect(Vector3 atPosition, string name)
    {
        // An unknown name does nothing, while two effects with the same name make SingleOrDefault
        // throw.
        var ef = Effects.Where(e => e.name == name).SingleOrDefault();
        if (ef != null)
        {
            ef.Generate(atPosition);
        }
    }

    public void CameraShake(float duration, float intensity)
    {
        StartCoroutine(CameraShakeEnum(duration, intensity));
    }
    private IEnumerator CameraShakeEnum(float duration, float intensity)
    {
        Transform camTransform = mainCamera.transform;
        float startTime = Time.time;
        var stopTime = Time.time + duration;

        while (Time.time < stopTime)
        {
            // t falls linearly from 1 to 0. Halfway through the duration, the offset is at most
            // half the intensity.
            float t = (stopTime - Time.time) / (stopTime - startTime);
            camTransform.localPosition = camCenter + UnityEngine.Random.insideUnitSphere * intensity * t;
            yield return new WaitForEndOfFrame();
        }

        // The camera is set back exactly to the saved center once the shake time has passed.
        camTransform.localPosition = camCenter;
    }
}
