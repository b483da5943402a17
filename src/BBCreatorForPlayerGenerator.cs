/*
 * Builds a player figure by instantiating a skeleton prefab under this object and grafting part
 * prefabs onto it. InitialiseSlot reads part IDs and names from a text resource, puts every bone
 * back to its start pose through TransformCatalog, creates each part that PlayerPrefs allows, then
 * restores the saved pose. CreatePart moves skinned meshes onto new holder objects bound to the
 * shared skeleton's bones, copies Cloth settings and maps cloth colliders to the skeleton's
 * colliders by name, and reparents plain meshes to the bone named like their old parent. Built
 * parts sit in partObject by part ID, and ShowPart, HidePart and ChangeJersey rebuild or clear
 * those slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BBCreatorForPlayerGenerator : MonoBehaviour {

    /// <summary>
    /// Multiplies the local position of mesh-renderer parts when they are moved onto a bone: a part
    /// 1 unit from its parent ends up 0.3 units from the bone; scale and rotation are kept as they
    /// are.
    /// </summary>
    public float importScale = .3f;

    /// <summary>
    /// Suffix of the jersey model path, so the default 1 loads "Parts/JERSEY/model1"; ChangeJersey
    /// replaces it.
    /// </summary>
    [HideInInspector] private int neckIndex = 1;

    public bool created;

    /// <summary>
    /// Exclusive upper bounds for the random beard and hair variant: with 3 the model is model0,
    /// model1 or model2.
    /// </summary>
    public int beardNumber;
    public int hairNumber;

    /// <summary>
    /// Static, so one skeleton is shared by every instance; InitialiseSlot on any instance destroys
    /// the previous one before making its own.
    /// </summary>
    public static GameObject skeletonObject;
    [HideInInspector] public TransformCatalog skeletonBones;

    /// <summary>
    /// Collected once per skeleton so cloth collider references from part prefabs can be swapped
    /// for the skeleton's own colliders by name.
    /// </summary>
    private SphereCollider[] skeletonSphereColliders;
    private CapsuleCollider[] skeletonCapsuleColliders;

    //old
    private IndividualModel[]
        partObject; //list of currently applied parts (Jersey, Shorts, Brows, Beard, Hair, Eyelashes, oldPackElements, newPackElements...)
    private IndividualModelMaterial[] partMaterial; //list of materials of currently used parts (from upper list)
    private Dictionary<int, Texture> loadedPatterns; //current loaded patterns
    private Texture2D clearTexture;

    //new
    private IndividualModel[] objectPool;
    private IndividualModelMaterial[] materialPool;

    private List<IndividualModel[]> horseObjectPool;
    private List<IndividualModelMaterial[]> horseMaterialPool;

    public Transform cameraTarget;

    /// <summary>
    /// Layer given to mesh-renderer part objects; skinned holders get it too but are set to layer 8
    /// right after.
    /// </summary>
    private int modifiedBodyPartIndex;

    private int currentLayer;

    /// <summary>
    /// Part IDs recorded by InstantiatePart when the JERSEY or SHORTS part is loaded; they stay 0
    /// until then.
    /// </summary>
    int jerseyIndex;
    int shortsIndex;

    /// <summary>
    /// Part ID to part name, loaded from the text resource; the name also serves as the PlayerPrefs
    /// key and the resource folder.
    /// </summary>
    private Dictionary<int, string> partsInfo;

    private void Awake() {
        InitialiseSlot();
    }
    /// <summary>
    /// Euler angles applied as the skeleton's local rotation when it is created.
    /// </summary>
    public Vector3 rotacijaIgraca;
        /// <summary>
        /// Returns true once every part slot has been filled or left null. partObject is indexed by
        /// ID from 0 to count-1, so the IDs in the text resource are expected to run without gaps.
        /// </summary>
        public bool InitialiseSlot() {
        partsInfo = new Dictionary<int, string>();
        partsInfo = GetPartsInfo();

        if (skeletonObject != null) {
            Destroy(skeletonObject);
        }

        skeletonObject = Instantiate(Resources.Load("Skelet/skelet") as GameObject);
        skeletonObject.transform.SetParent(this.transform);
        skeletonObject.transform.localPosition = Vector3.zero;
        skeletonObject.transform.localRotation = Quaternion.Euler(rotacijaIgraca);

        int numberOfParts = partsInfo.Count;

        partObject = new IndividualModel[numberOfParts];

        skeletonBones = new TransformCatalog(skeletonObject.transform);
        // Stores each bone's current pose and puts it back to the pose captured at catalog time,
        // so parts attach to bones in their start position.
        skeletonBones.SaveAndReset();

        skeletonSphereColliders = skeletonObject.GetComponentsInChildren<SphereCollider>();
        skeletonCapsuleColliders = skeletonObject.GetComponentsInChildren<CapsuleCollider>();

        string name;
        for (int i = 0; i < numberOfParts; i++) {
            partsInfo.TryGetValue(i, out name);
            // A missing key counts as 1, so parts are shown unless their name was saved with
            // another value; hidden parts leave a null slot.
            if (PlayerPrefs.GetInt(name, 1) == 1) {
                partObject[i] = CreatePart(i);
            } else {
                partObject[i] = null;
            }

        }

        // Puts back the pose saved by SaveAndReset now that all parts are attached.
        skeletonBones.Restore();
        created = true;

        return true;


    }
    
    /// <summary>
    /// Loads "Parts/&lt;partName&gt;/&lt;matIndex&gt;" (e.g. "HAIR" and 2 give "Parts/HAIR/2") and
    /// assigns it as shared material to every renderer of the part. The slot at partIndex must hold
    /// a built part.
    /// </summary>
    public void SetMaterial(int partIndex, string partName, int matIndex) {
        string path = "Parts/" + partName + "/" + matIndex.ToString();
        Material mat = (Material)Resources.Load(path, typeof(Material));
        Renderer[] renderers = partObject[partIndex].GetRenderers();
        foreach (Renderer rend in renderers) {
            rend.sharedMaterial = mat;
        }

    }

    private IndividualModel CreatePart(int _jedan,int _dva) {
        return null;
    }

    /// <summary>
    /// Instantiates the part prefab, then moves its visible content onto the shared skeleton and
    /// returns a record of the moved objects. partsOfModel holds skinned holders first, then mesh
    /// objects, so its size is the sum of both counts: 2 skinned and 1 mesh renderer give 3 slots,
    /// indexes 0 and 1 for the holders and 2 for the mesh.
    /// </summary>
    private IndividualModel CreatePart(int _modelIndex) {
        GameObject instance = InstantiatePart(_modelIndex);




        SkinnedMeshRenderer[] skinnedRenderers = instance.GetComponentsInChildren<SkinnedMeshRenderer>();
        MeshRenderer[] meshRenderers = instance.GetComponentsInChildren<MeshRenderer>();
        ParticleSystem[] childParticles = instance.GetComponentsInChildren<ParticleSystem>();

        int numberOfLoadedObjects = meshRenderers.Length;
        numberOfLoadedObjects += skinnedRenderers.Length;

        int numberOfLoadedParticles = childParticles.Length;

        IndividualModel newPart = new IndividualModel(_modelIndex, numberOfLoadedObjects, numberOfLoadedParticles);

        int nextIndex = 0;

        #region SkinnedMeshRenderers
        if (skinnedRenderers.Length > 0) {
            for (int i = 0; i < skinnedRenderers.Length; i++) {
                // The prefab's skinned renderer is not moved; a fresh holder under the skeleton
                // gets a copy of its mesh and materials and takes the instance's local transform.
                GameObject skinHolder = new GameObject();
                skinHolder.transform.SetParent(skeletonObject.transform);
                skinHolder.transform.localPosition = instance.transform.localPosition;
                skinHolder.transform.localRotation = instance.transform.localRotation;
                skinHolder.transform.localScale = instance.transform.localScale;
                skinHolder.transform.name = "SkinPart" + _modelIndex.ToString();
                skinHolder.layer = currentLayer;

                newPart.partsOfModel[nextIndex] = skinHolder;
                newPart.partsOfModel[nextIndex].layer = 8;

                SkinnedMeshRenderer customRenderer = AddSkinnedMeshRenderer(skinnedRenderers[i], skinHolder);
                customRenderer.rootBone = skeletonObject.transform;
                // Bones are looked up by name in the skeleton catalog, so the part deforms with
                // the shared skeleton rather than its own copy of bones.
                customRenderer.bones = TranslateTransforms(skinnedRenderers[i].bones, skeletonBones);
                customRenderer.updateWhenOffscreen = true;


                // Part ID 0 hands its renderer to GenerateRandomPlayers on this object, which must
                // be present or GetComponent returns null and the assignment throws.
                if (_modelIndex == 0) {
                    gameObject.GetComponent<GenerateRandomPlayers>().skmPlayer = customRenderer;
                }

                Cloth tmpCloth = skinnedRenderers[i].GetComponent<Cloth>();

                if (tmpCloth) {

                    // The new Cloth stays disabled while its settings and colliders are copied
                    // from the prefab's Cloth.
                    Cloth newCloth = skinHolder.AddComponent<Cloth>();
                    newCloth.enabled = false;

                    newCloth.bendingStiffness = tmpCloth.bendingStiffness;
                    newCloth.coefficients = tmpCloth.coefficients;
                    newCloth.collisionMassScale = tmpCloth.collisionMassScale;
                    newCloth.damping = tmpCloth.damping;
                    newCloth.externalAcceleration = tmpCloth.externalAcceleration;
                    newCloth.friction = tmpCloth.friction;
                    newCloth.name = tmpCloth.name;
                    newCloth.randomAcceleration = tmpCloth.randomAcceleration;
                    newCloth.sleepThreshold = tmpCloth.sleepThreshold;
                    newCloth.solverFrequency = tmpCloth.solverFrequency;
                    newCloth.stretchingStiffness = tmpCloth.stretchingStiffness;
                    newCloth.useContinuousCollision = tmpCloth.useContinuousCollision;
                    newCloth.useGravity = tmpCloth.useGravity;
                    newCloth.useVirtualParticles = tmpCloth.useVirtualParticles;
                    newCloth.worldAccelerationScale = tmpCloth.worldAccelerationScale;
                    newCloth.worldVelocityScale = tmpCloth.worldVelocityScale;

                    ClothSphereColliderPair[] sphereColiders = tmpCloth.sphereColliders;
                    if (sphereColiders.Length > 0) {
                        ClothSphereColliderPair[] newSphereColliders = new ClothSphereColliderPair[sphereColiders.Length];


                        // Each collider pair is matched by name against every skeleton sphere
                        // collider; the last name match wins for each end, and an end with no
                        // match stays null.
                        for (int j = 0; j < sphereColiders.Length; j++) {
                            for (int n = 0; n < skeletonSphereColliders.Length; n++) {
                                if (sphereColiders[j].first != null && skeletonSphereColliders[n].name == sphereColiders[j].first.name) {
                                    newSphereColliders[j].first = skeletonSphereColliders[n];
                                }
                                if (sphereColiders[j].second != null && skeletonSphereColliders[n].name == sphereColiders[j].second.name) {
                                    newSphereColliders[j].second = skeletonSphereColliders[n];
                                }
                            }
                        }
                        newCloth.sphereColliders = newSphereColliders;
                    }

                    CapsuleCollider[] capsuleColiders = tmpCloth.capsuleColliders;
                    if (capsuleColiders.Length > 0) {
                        CapsuleCollider[] newCapsuleColliders = new CapsuleCollider[capsuleColiders.Length];

                        // Capsule colliders take the first skeleton collider with the same name;
                        // unmatched or null entries stay null in the new array.
                        for (int j = 0; j < capsuleColiders.Length; j++) {
                            for (int n = 0; n < skeletonCapsuleColliders.Length; n++) {
                                if (capsuleColiders[j] != null && capsuleColiders[j].name == skeletonCapsuleColliders[n].name) {
                                    newCapsuleColliders[j] = skeletonCapsuleColliders[n];
                                    break;
                                }
                            }
                        }
                        newCloth.capsuleColliders = newCapsuleColliders;
                    }
                    // Pending transform motion is cleared before and after enabling so the move
                    // from the prefab's place is not fed into the simulation; the cloth then fades
                    // in over 0.5 seconds.
                    newCloth.ClearTransformMotion();
                    newCloth.SetEnabledFading(true, 0.5f);
                    newCloth.enabled = true;
                    newCloth.ClearTransformMotion();
                }

                nextIndex++;
            }
        }
        #endregion

        #region MeshRenderers
        if (meshRenderers.Length > 0) {
            for (int i = 0; i < meshRenderers.Length; i++) {


                // Mesh objects keep their own GameObject but are reparented to the skeleton bone
                // named like their old parent; local values are saved first and written back after
                // SetParent.
                Transform partTransform = meshRenderers[i].transform;
                if (partTransform.parent != null) {

                    Transform skeletonPosition;
                    // With importScale 0.3, a local position of (0, 2, 0) under the prefab parent
                    // becomes (0, 0.6, 0) under the bone.
                    Vector3 localPos = partTransform.localPosition * importScale;
                    Vector3 localScale = partTransform.localScale;
                    Quaternion localRot = partTransform.localRotation;

                    if (skeletonBones.FindBone(partTransform.parent.name, out skeletonPosition)) {
                        partTransform.SetParent(skeletonPosition, true);
                        partTransform.localPosition = localPos;
                        partTransform.localScale = localScale;
                        partTransform.localRotation = localRot;
                    } else {
                        // No bone with the parent's name exists, so the mesh is kept under this
                        // object instead.
                        Debug.Log("Model " + partTransform.name + " nije zakacen za kost iz skeleta.");
                        partTransform.SetParent(this.transform);
                    }
                } else {
                    partTransform.SetParent(this.transform);
                }

                // The mesh object itself is recorded, since it now lives outside the prefab
                // instance.
                newPart.partsOfModel[nextIndex] = meshRenderers[i].gameObject;
                newPart.partsOfModel[nextIndex].layer = currentLayer;
                nextIndex++;
            }
        }
        #endregion

        for (int i = 0; i < childParticles.Length; i++) {
            newPart.particlesOfModel[i] = childParticles[i].gameObject;
        }

        // The prefab copy is removed; skinned content was copied to holders and mesh objects were
        // reparented out of it, so the recorded parts outlive it.
        Destroy(instance);

        return newPart;
    }

    /// <summary>
    /// Coroutine form of the cloth copy from CreatePart, to be run with StartCoroutine. It waits
    /// one frame before mapping colliders by name, then two seconds before fading the cloth in over
    /// five seconds.
    /// </summary>
    IEnumerator ApplyCloth(Cloth tmpCloth, GameObject skinHolder) {

        Cloth newCloth = skinHolder.AddComponent<Cloth>();
        newCloth.enabled = false;

        newCloth.bendingStiffness = tmpCloth.bendingStiffness;
        newCloth.coefficients = tmpCloth.coefficients;
        newCloth.collisionMassScale = tmpCloth.collisionMassScale;
        newCloth.damping = tmpCloth.damping;
        newCloth.externalAcceleration = tmpCloth.externalAcceleration;
        newCloth.friction = tmpCloth.friction;
        newCloth.name = tmpCloth.name;
        newCloth.randomAcceleration = tmpCloth.randomAcceleration;
        newCloth.sleepThreshold = tmpCloth.sleepThreshold;
        newCloth.solverFrequency = tmpCloth.solverFrequency;
        newCloth.stretchingStiffness = tmpCloth.stretchingStiffness;
        newCloth.useContinuousCollision = tmpCloth.useContinuousCollision;
        newCloth.useGravity = tmpCloth.useGravity;
        newCloth.useVirtualParticles = tmpCloth.useVirtualParticles;
        newCloth.worldAccelerationScale = tmpCloth.worldAccelerationScale;
        newCloth.worldVelocityScale = tmpCloth.worldVelocityScale;

        ClothSphereColliderPair[] sphereColiders = tmpCloth.sphereColliders;
        CapsuleCollider[] capsuleColiders = tmpCloth.capsuleColliders;
        Debug.Log(sphereColiders.Length);
        yield return null;

        if (sphereColiders.Length > 0) {
            ClothSphereColliderPair[] newSphereColliders = new ClothSphereColliderPair[sphereColiders.Length];


            for (int i = 0; i < sphereColiders.Length; i++) {
                for (int j = 0; j < skeletonSphereColliders.Length; j++) {
                    if (sphereColiders[i].first != null && skeletonSphereColliders[j].name == sphereColiders[i].first.name) {
                        newSphereColliders[i].first = skeletonSphereColliders[j];
                    }
                    if (sphereColiders[i].second != null && skeletonSphereColliders[j].name == sphereColiders[i].second.name) {
                        newSphereColliders[i].second = skeletonSphereColliders[j];
                    }
                }
            }
            newCloth.sphereColliders = newSphereColliders;
        }

        if (capsuleColiders.Length > 0) {
            CapsuleCollider[] newCapsuleColliders = new CapsuleCollider[capsuleColiders.Length];

            for (int i = 0; i < capsuleColiders.Length; i++) {
                for (int j = 0; j < skeletonCapsuleColliders.Length; j++) {
                    if (capsuleColiders[i] != null && capsuleColiders[i].name == skeletonCapsuleColliders[j].name) {
                        newCapsuleColliders[i] = skeletonCapsuleColliders[j];
                        break;
                    }
                }
            }
            newCloth.capsuleColliders = newCapsuleColliders;
        }
        yield return new WaitForSeconds(2f);
        newCloth.SetEnabledFading(true, 5f);
        newCloth.enabled = true;

    }

    /// <summary>
    /// Builds the resource path from the part name and loads the prefab. For example JERSEY with
    /// neckIndex 1 gives "Parts/JERSEY/model1", BROWS always "Parts/BROWS/model0", and names not
    /// listed use "Parts/&lt;name&gt;/model".
    /// </summary>
    private GameObject InstantiatePart(int _modelID) {


        string partName;
        partsInfo.TryGetValue(_modelID, out partName);

        string path;

        switch (partName) {
            case "JERSEY":
                // Remembers which ID holds the jersey so ChangeJersey and GetJerseyMesh can find
                // it later.
                jerseyIndex = _modelID;
                path = "Parts/" + partName + "/" + "model" + neckIndex;
                break;
            case "SHORTS":
                shortsIndex = _modelID;
                path = "Parts/" + partName + "/" + "model";
                break;
            case "BROWS":
                path = "Parts/" + partName + "/" + "model0";
                break;
            case "BEARD":
                path = "Parts/" + partName + "/" + "model" + UnityEngine.Random.Range(0,beardNumber);
                break;
            case "HAIR":
                path = "Parts/" + partName + "/" + "model" + UnityEngine.Random.Range(0, hairNumber);
                break;
            default:
                path = "Parts/" + partName + "/" + "model";
                break;
        }

        return Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject;
    }


    /// <summary>
    /// Copies only mesh and materials; the caller sets root bone, bones and other settings.
    /// </summary>
    private SkinnedMeshRenderer AddSkinnedMeshRenderer(SkinnedMeshRenderer _source, GameObject _target) {
        SkinnedMeshRenderer newRenderer = _target.AddComponent<SkinnedMeshRenderer>();
        newRenderer.sharedMesh = _source.sharedMesh;
        newRenderer.sharedMaterials = _source.sharedMaterials;
        return newRenderer;
    }

    /// <summary>
    /// Maps each source bone to the skeleton bone of the same name; a name not in the catalog
    /// leaves a null entry at that index.
    /// </summary>
    private Transform[] TranslateTransforms(Transform[] _sources, TransformCatalog _transformCatalog) {
        Transform[] translatedTransforms = new Transform[_sources.Length];

        for (int i = 0; i < _sources.Length; i++) {
            _transformCatalog.FindBone(_sources[i].name, out translatedTransforms[i]);
        }

        return translatedTransforms;
    }

    /// <summary>
    /// Flat name-to-bone lookup over a whole hierarchy, root included. Names must be unique within
    /// the hierarchy, since Dictionary.Add throws on a duplicate key.
    /// </summary>
    public class TransformCatalog {
        private Dictionary<string, BoneInfo> catalogue;

        public TransformCatalog(Transform _transform) {
            catalogue = new Dictionary<string, BoneInfo>();
            Catalog(_transform);
        }

        private void Catalog(Transform _trans) {
            catalogue.Add(_trans.name, new BoneInfo(_trans));

            foreach (Transform child in _trans) {
                Catalog(child);
            }
        }

        public void SaveAndReset() {
            foreach (BoneInfo item in catalogue.Values) {
                item.SaveAndReset();
            }
        }

        public void Restore() {
            foreach (BoneInfo item in catalogue.Values) {
                item.Restore();
            }
        }

        /// <summary>
        /// Returns false and a null transform when no bone has that name.
        /// </summary>
        public bool FindBone(string _name, out Transform _transform) {
            _transform = null;

            BoneInfo found = new BoneInfo();
            if (catalogue.TryGetValue(_name, out found)) {
                _transform = found.transform;
                return true;
            }


            return false;
        }
    }

    /// <summary>
    /// Holds one bone's start pose, taken at construction, and a second pose saved by SaveAndReset
    /// so Restore can put it back.
    /// </summary>
    private class BoneInfo {
        public string name;
        public Transform transform;

        private Vector3 startPosition;
        private Quaternion startRotation;
        private Vector3 startScale;

        private Vector3 curentPosition;
        private Quaternion curentRotation;
        private Vector3 curentScale;

        public BoneInfo() {
            transform = null;
            name = string.Empty;
        }

        public BoneInfo(Transform _transform) {
            transform = _transform;
            name = _transform.name;

            startPosition = _transform.localPosition;
            startRotation = _transform.localRotation;
            startScale = _transform.localScale;

            curentPosition = startPosition;
            curentRotation = startRotation;
            curentScale = startScale;

        }

        /// <summary>
        /// Saves the bone's current local pose, then puts back the start pose.
        /// </summary>
        public void SaveAndReset() {
            curentPosition = transform.localPosition;
            curentRotation = transform.localRotation;
            curentScale = transform.localScale;

            transform.localPosition = startPosition;
            transform.localRotation = startRotation;
            transform.localScale = startScale;
        }

        public void Restore() {
            transform.localPosition = curentPosition;
            transform.localRotation = curentRotation;
            transform.localScale = curentScale;
        }
    }
    
  /// <summary>
  /// Removes every built part and the skeleton and leaves partObject empty, so InitialiseSlot must
  /// run again before ShowPart or HidePart is used.
  /// </summary>
  public void DestroyHorse() {

        for (int i = 0; i < partObject.Length; i++) {
            if (partObject[i] != null) {
                partObject[i].DeleteObjects();
            }
        }

        partObject = new IndividualModel[0];

        Destroy(skeletonObject);
    }
 /// <summary>
 /// Parses comma-separated "ID_NAME" entries, e.g. "0_JERSEY,1_SHORTS" gives {0: JERSEY, 1:
 /// SHORTS}. A non-numeric ID makes int.Parse throw, a repeated ID makes Add throw, and any text
 /// after a second underscore is dropped.
 /// </summary>
 public  Dictionary<int, string> GetPartsInfo()
    {
        

        TextAsset infoText = Resources.Load("Parts/PartsInfo 1") as TextAsset;
        string infoTextVar = infoText.text;
        string[] parts = infoTextVar.Split(',');

        Dictionary<int, string> returnDict = new Dictionary<int, string>();

        int ID;
        string pName;

        foreach (string part in parts)
        {
            ID = int.Parse(part.Split('_')[0]);
            pName = part.Split('_')[1];
            returnDict.Add(ID, pName);
        }
        return returnDict;
    }


    /// <summary>
    /// Rebuilds the part from its prefab even if it already exists, so BEARD and HAIR pick a new
    /// random variant each time.
    /// </summary>
    public void ShowPart(int index) {
        if (partObject[index] != null) {
            partObject[index].DeleteObjects();
        }

        partObject[index] = CreatePart(index);
    }

    public void HidePart(int index) {
        if (partObject[index] != null) {
            partObject[index].DeleteObjects();
        }

        partObject[index] = null;

    }

    /// <summary>
    /// Index 2, for example, rebuilds the jersey from "Parts/JERSEY/model2".
    /// </summary>
    public void ChangeJersey(int index) {
        neckIndex = index;
        ShowPart(jerseyIndex);

    }
   

    /// <summary>
    /// Expects the jersey part to be built; skinned holders come first in the part, so its first
    /// renderer is skinned when the prefab has any skinned mesh, otherwise the cast throws.
    /// </summary>
    public SkinnedMeshRenderer GetJerseyMesh() {
        return (SkinnedMeshRenderer)partObject[jerseyIndex].GetRenderers()[0];
    }

    public SkinnedMeshRenderer GetShortsMesh() {
        return (SkinnedMeshRenderer)partObject[shortsIndex].GetRenderers()[0];
    }

    /// <summary>
    /// Record of the objects one part produced: renderer objects moved onto the skeleton and any
    /// particle objects found in the prefab.
    /// </summary>
    private class IndividualModel {
        public int actualID;

        public GameObject[] partsOfModel;
        public GameObject[] particlesOfModel;

        public IndividualModel(int _ID, int _numberOfParts, int _numberOfParticles) {
            actualID = _ID;

            partsOfModel = new GameObject[_numberOfParts];
            particlesOfModel = new GameObject[_numberOfParticles];
        }

        public Renderer[] GetRenderers() {
            List<Renderer> renderersList = new List<Renderer>();

            for (int i = 0; i < partsOfModel.Length; i++) {
                Renderer rend = partsOfModel[i].GetComponent<Renderer>();
                if (rend != null) {
                    renderersList.Add(rend);
                }
            }

            return renderersList.ToArray();
        }

        /// <summary>
        /// Part objects are destroyed, while particle objects are only stopped.
        /// </summary>
        public void DeleteObjects() {
            for (int i = 0; i < partsOfModel.Length; i++) {
                Destroy(partsOfModel[i]);
            }

            for (int i = 0; i < particlesOfModel.Length; i++) {
                if (particlesOfModel[i] != null) {
                    particlesOfModel[i].GetComponent<ParticleSystem>().Stop();
                }
            }
        }

        public void ShowObjects() {
            for (int i = 0; i < partsOfModel.Length; i++) {
                partsOfModel[i].SetActive(true);
            }
        }

        public void HideObjects() {
            for (int i = 0; i < partsOfModel.Length; i++) {
                partsOfModel[i].SetActive(false);
            }
        }

    }

    /// <summary>
    /// Keeps one MaterialPropertyBlock per renderer of a part, filled from the renderer's current
    /// block. SetTexture and SetColor only change the blocks; UpdateMaterial must be called
    /// afterwards to push them to the renderers.
    /// </summary>
    private class IndividualModelMaterial {

        private MaterialPropertyBlock[] allBlocks;
        private Renderer[] allRenderers;
        private int numberOfMaterials;

        public IndividualModelMaterial(IndividualModel model) {
            allRenderers = model.GetRenderers();
            numberOfMaterials = allRenderers.Length;

            allBlocks = new MaterialPropertyBlock[numberOfMaterials];

            for(int i = 0;i < numberOfMaterials;i++) {
                allBlocks[i] = new MaterialPropertyBlock();
                allRenderers[i].GetPropertyBlock(allBlocks[i]);
            }

        }

        public void UpdateMaterial() {
            for (int i = 0; i < numberOfMaterials; i++) {
                allRenderers[i].SetPropertyBlock(allBlocks[i]);
            }
        }

        public void SetTexture(string nodeName,Texture tex) {
            for (int i = 0; i < numberOfMaterials; i++) {
                allBlocks[i].SetTexture(nodeName, tex);
            }
            
        }

        public void SetColor(string nodeName,Color col) {
            for (int i = 0; i < numberOfMaterials; i++) {
                allBlocks[i].SetColor(nodeName, col);
            }
        }
    }
}
