/*
 * Builds a player character from a skeleton prefab and a set of part prefabs loaded from
 * Resources, attaching each part's renderers to the skeleton's bones. InitialiseSlot reads the
 * part table from a text asset, replaces the shared static skeleton, catalogues its bones by name,
 * then creates each part that PlayerPrefs does not switch off. CreatePart copies skinned meshes
 * and cloth onto new objects under the skeleton, remapping bones and colliders by name. It moves
 * plain mesh objects onto matching bones before destroying the prefab instance. The public Show,
 * Hide, Change and Get methods work on the partObject array that InitialiseSlot fills, so they
 * need it to have run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BBCreator : MonoBehaviour
{
    /// <summary>
    /// Set to true only at the end of InitialiseSlot, after every enabled part is built; nothing
    /// here sets it back to false.
    /// </summary>
    public bool created = false;
    /// <summary>
    /// Exclusive upper bound for the random beard prefab number: with 3, InstantiatePart loads
    /// model0, model1 or model2.
    /// </summary>
    public int beardNumber;
    /// <summary>
    /// Same exclusive bound, used by the HAIR case of InstantiatePart.
    /// </summary>
    public int hairNumber;

    /// <summary>
    /// Static, so one skeleton is shared by every BBCreator; InitialiseSlot on any instance
    /// destroys whatever skeleton existed before it.
    /// </summary>
    public static GameObject skeletonObject; // objekat koji sadrzi sve delove konja, od skina pa na dole(kosti, kolajdere, constrainte, itd)
    /// <summary>
    /// Multiplies only the local position of mesh-renderer parts when they are moved onto a bone;
    /// their scale and rotation are kept as in the prefab. For example, a local position of (1, 2,
    /// 0) becomes (0.3, 0.6, 0).
    /// </summary>
    public float importScale = 0.3f; // velicina igraca

    /// <summary>
    /// Built fresh in each InitialiseSlot; CreatePart and TranslateTransforms find skeleton bones
    /// through it by name.
    /// </summary>
    private TransformCatalog skeletonBones; // referencira sve kosti koje se nalaze u skeletonObject hijerarhiji
    /// <summary>
    /// Gathered from the skeleton so that cloth copied from a part prefab can point at the skeleton
    /// collider with the same name instead of the prefab's.
    /// </summary>
    private SphereCollider[] skeletonSphereColliders; // sfera kolajderi koje cloth koristi
    private CapsuleCollider[] skeletonCapsuleColliders; // kapsula kolajderi i za slicne kolajdere, koje cloth koristi da bi imao whole body collisions

    /// <summary>
    /// Indexed by part key from partsInfo; a null slot means the part is hidden or not created.
    /// </summary>
    private IndividualModel[] partObject;
    private IndividualModelMaterial[] partMaterial;

    private Dictionary<int, Texture> loadedPatterns; // lista textura
    private Texture2D clearTexture;

    private IndividualModel[] objectPool;
    private IndividualModelMaterial[] materialPool;

    private List<IndividualModel[]> horseObjectPool;
    private List<IndividualModelMaterial[]> horseMaterialPool;

    private int modifiedBodyPartIndex;
    private int currentLayer;

    public Transform cameraTarget;

    [HideInInspector]
    private int neckIndex = 1;
    /// <summary>
    /// Part key of the jersey, recorded by InstantiatePart when the JERSEY part is created; it
    /// stays 0 until then.
    /// </summary>
    private int jerseyIndex;
    private int shortsIndex;

    /// <summary>
    /// Maps each part key to the part name, which is also the folder name under Resources/Parts.
    /// </summary>
    Dictionary<int, string> partsInfo;

    /// <summary>
    /// Euler angles for the skeleton's local rotation, applied once when the skeleton is created.
    /// </summary>
    public Vector3 rotacijaIgraca;
    private Animator skeletAnimator;

    private void Start()
    {
        InitialiseSlot();
    }

    /// <summary>
    /// Returns true whenever it finishes; an exception from a missing resource or a malformed
    /// PartsInfo entry ends it early and leaves created unchanged.
    /// </summary>
    public bool InitialiseSlot()
    {
        partsInfo = new Dictionary<int, string>();
        partsInfo = GetPartsInfo();

        // unisti prethodne kostime igraca
        if (skeletonObject != null)
            Destroy(skeletonObject);

        // ucitaj novi kostim: kosti, colliders, constraints, novi skin, itd.
        skeletonObject = Instantiate(Resources.Load("Skelet/skelet") as GameObject);
        // Placing the skeleton under this object at the local origin makes the character follow
        // this GameObject.
        skeletonObject.transform.SetParent( this.transform );
        skeletonObject.transform.localPosition = Vector3.zero;
        skeletonObject.transform.localRotation = Quaternion.Euler( rotacijaIgraca );
        skeletAnimator = skeletonObject.GetComponent<Animator>();

        string partName;
        // Part keys are expected to run from 0 to Count - 1, because the loop below looks up each
        // index i directly.
        int partCount = partsInfo.Count;

        partObject = new IndividualModel[partCount];

        skeletonBones = new TransformCatalog(skeletonObject.transform); // referenca(kopija) na skelet(kosti), initial positions, initial rotations, initial scales.
        // Parts are created while each catalogued bone sits at the local pose it had when
        // catalogued; Restore below then puts back the pose the bones had just before this call.
        skeletonBones.SaveAndReset(); // sacuvaj skelet, resetuj transforms na bazne parametre
        skeletonSphereColliders = skeletonObject.GetComponentsInChildren<SphereCollider>(); // najdi sve sfera kolajdere u skeletonObject
        skeletonCapsuleColliders = skeletonObject.GetComponentsInChildren<CapsuleCollider>(); // najdi sve kapsula kolajdere u skeletonObject

        for (int i = 0; i < partCount; i++)
        {
            partsInfo.TryGetValue(i, out partName);

            // The default of 1 means a part with no stored PlayerPrefs entry is shown; only a
            // stored value other than 1 hides it.
            if (PlayerPrefs.GetInt(partName, 1) == 1)
                partObject[i] = CreatePart(i); // stvori novi deo igraca i zakaci ga za kostur igraca
            else
                partObject[i] = null;
        }

        skeletonBones.Restore(); // vrati skelet na prethodno sacuvano stanje
        created = true;

        return true;
    }

    /// <summary>
    /// Loads the material at "Parts/&lt;partName&gt;/&lt;matIndex&gt;", for example
    /// "Parts/SHORTS/2", and assigns it to every renderer of the part in slot partIndex. The slot
    /// must hold a created part. partName is used only to build the path, so it should name the
    /// same part as partIndex.
    /// </summary>
    public void SetMaterial( int partIndex, string partName, int matIndex )
    {
        string path = "Parts/" + partName + "/" + matIndex;

        Material mat = (Material)Resources.Load( path, typeof(Material) );

        Renderer[] renderers = partObject[partIndex].GetRenderers();
        foreach( Renderer rend in renderers )
        {
            rend.sharedMaterial = mat;
        }
    }

    private IndividualModel CreatePart(int _jedan, int _dva)
    {
        return null;
    }

    /// <summary>
    /// Stvara deo igraca i kaci ga za kosti skeleta igraca.
    /// </summary>
    private IndividualModel CreatePart(int _modelIndex)
    {
        // pamti deo igraca, objekat koji sadrzi index, igraca, koji se kreira da bi se zakacio za igraca
        GameObject newPart = null;

        // ounda ga instantiate
        newPart = InstantiatePart(_modelIndex);

        // Get all render types.
        SkinnedMeshRenderer[] skinRends = newPart.GetComponentsInChildren<SkinnedMeshRenderer>();
        MeshRenderer[] meshRends = newPart.GetComponentsInChildren<MeshRenderer>();
        ParticleSystem[] particles = newPart.GetComponentsInChildren<ParticleSystem>();

        int totalParts = meshRends.Length;
        totalParts += skinRends.Length;

        int totalParticles = particles.Length;

        // Slots for skinned copies come first, at indices 0 to skinRends.Length - 1, then the
        // mesh-renderer objects. A prefab with 1 skinned and 2 plain renderers therefore gets 3
        // slots, the skinned copy at index 0.
        IndividualModel tmpModel = new IndividualModel(_modelIndex, totalParts, totalParticles);

        int total = 0;

        // Go through model parts that contain a skinRenderer.
        if (skinRends.Length > 0)
        {
            // A skinned renderer is not moved; a fresh object under the skeleton receives a copy
            // of its mesh and materials, so it can be skinned to the skeleton's bones instead of
            // the prefab's.
            for (int i = 0; i < skinRends.Length; i++)
            {
                // dodaj na to sve SkinnedMeshRenderer, plus cloth ako je dodeljeno
                GameObject skelModelPart = new GameObject();

                skelModelPart.transform.SetParent(skeletonObject.transform);
                // Copies the prefab root's local transform, so the copy sits relative to the
                // skeleton as the prefab root sat relative to its own parent.
                skelModelPart.transform.localPosition = newPart.transform.localPosition;
                skelModelPart.transform.localRotation = newPart.transform.localRotation;
                skelModelPart.transform.localScale = newPart.transform.localScale;

                skelModelPart.transform.name = "SkinPart" + _modelIndex;

                skelModelPart.layer = currentLayer;

                tmpModel.partsOfModel[total] = skelModelPart;
                // This later assignment replaces the currentLayer set above, so skinned copies end
                // on layer 8.
                tmpModel.partsOfModel[total].layer = 8;
                SkinnedMeshRenderer skinMeshRend = AddSkinnedMeshRenderer(skinRends[i], skelModelPart);

                // Map bones across  to new sekelton
                skinMeshRend.rootBone = skeletonObject.transform;
                // Bones are matched by name through the catalogue; a prefab bone whose name is not
                // in the skeleton leaves a null entry in the bones array.
                skinMeshRend.bones = TranslateTransforms(skinRends[i].bones, skeletonBones);
                // Keeps skinning and bounds updated while the part is off screen, so a posed part
                // is not culled by stale bounds.
                skinMeshRend.updateWhenOffscreen = true;

                // Dodaj Cloth ako je dodeljen cloth u originalnom delu
                // za skelModelPart
                Cloth origCloth = skinRends[i].GetComponent<Cloth>();

                // The settings are copied onto a disabled Cloth, so the simulation does not start
                // before its colliders are redirected to the skeleton.
                if (origCloth)
                {
                    Cloth tmpCloth = skelModelPart.AddComponent<Cloth>();
                    tmpCloth.enabled = false;

                    tmpCloth.bendingStiffness = origCloth.bendingStiffness;
                    tmpCloth.coefficients = origCloth.coefficients;
                    tmpCloth.collisionMassScale = origCloth.collisionMassScale;
                    tmpCloth.damping = origCloth.damping;
                    tmpCloth.externalAcceleration = origCloth.externalAcceleration;
                    tmpCloth.friction = origCloth.friction;
                    tmpCloth.name = origCloth.name;
                    tmpCloth.randomAcceleration = origCloth.randomAcceleration;
                    tmpCloth.sleepThreshold = origCloth.sleepThreshold;
                    tmpCloth.solverFrequency = origCloth.solverFrequency;
                    tmpCloth.stretchingStiffness = origCloth.stretchingStiffness;
                    tmpCloth.useContinuousCollision = origCloth.useContinuousCollision;
                    tmpCloth.useGravity = origCloth.useGravity;
                    tmpCloth.useVirtualParticles = origCloth.useVirtualParticles;
                    tmpCloth.worldAccelerationScale = origCloth.worldAccelerationScale;
                    tmpCloth.worldVelocityScale = origCloth.worldVelocityScale;

                    // If there are sphere colliders, attach them to cloth piece
                    ClothSphereColliderPair[] sphereColiders = origCloth.sphereColliders;

                    if (sphereColiders.Length > 0)
                    {

                        ClothSphereColliderPair[] tmpSphereColiders = new ClothSphereColliderPair[sphereColiders.Length];

                        

                        // Each collider reference in a pair is replaced by the skeleton sphere
                        // collider with the same name. ClothSphereColliderPair is a struct, so
                        // setting first or second on the array element edits the stored pair. The
                        // inner loop has no break, so the last skeleton collider with a matching
                        // name wins, and a reference with no match stays null.
                        for (int sphereColInd = 0; sphereColInd < sphereColiders.Length; sphereColInd++)
                        {

                            for (int skeletonSphereColInd = 0; skeletonSphereColInd < skeletonSphereColliders.Length; skeletonSphereColInd++)
                            {
                                if ((sphereColiders[sphereColInd].first != null) && (skeletonSphereColliders[skeletonSphereColInd].name == sphereColiders[sphereColInd].first.name))
                                {
                                    tmpSphereColiders[sphereColInd].first = skeletonSphereColliders[skeletonSphereColInd];
                                }

                                if ((sphereColiders[sphereColInd].second != null) && (skeletonSphereColliders[skeletonSphereColInd].name == sphereColiders[sphereColInd].second.name))
                                {
                                    tmpSphereColiders[sphereColInd].second = skeletonSphereColliders[skeletonSphereColInd];
                                }
                            }
                        }
                        tmpCloth.sphereColliders = tmpSphereColiders;
                    }

                    // If there are capsule colliders, attach them to cloth piece
                    CapsuleCollider[] capsuleColiders = origCloth.capsuleColliders;

                    if (capsuleColiders.Length > 0)
                    {
                        CapsuleCollider[] tmpCapsColiders = new CapsuleCollider[capsuleColiders.Length];

                        // Capsules are matched by name too, but the search stops at the first
                        // skeleton collider with that name; null or unmatched entries stay null.
                        for (int capColidersInd = 0; capColidersInd < capsuleColiders.Length; capColidersInd++)
                        {
                            for (int skeletonCapsColliderInd = 0; skeletonCapsColliderInd < skeletonCapsuleColliders.Length; skeletonCapsColliderInd++)
                            {
                                if ((capsuleColiders[capColidersInd] != null) && (capsuleColiders[capColidersInd].name == skeletonCapsuleColliders[skeletonCapsColliderInd].name))
                                {
                                    tmpCapsColiders[capColidersInd] = skeletonCapsuleColliders[skeletonCapsColliderInd];
                                    break;
                                }
                            }
                        }
                        tmpCloth.capsuleColliders = tmpCapsColiders;
                    }

                    // Clearing transform motion before and after enabling keeps the cloth from
                    // treating the jump to its new place as movement; SetEnabledFading then fades
                    // the simulation in over 0.5 seconds.
                    tmpCloth.ClearTransformMotion();
                    tmpCloth.SetEnabledFading(true, 0.5f);
                    tmpCloth.enabled = true;
                    tmpCloth.ClearTransformMotion();
                }

                total++;
            }
        }


        // Go through model parts that contain a meshRenderer.
        if (meshRends.Length > 0)
        {
            for (int i = 0; i < meshRends.Length; i++)
            {
                // Mesh-renderer objects are moved out of the prefab instance rather than copied,
                // which is why they outlive the Destroy at the end of this method.
                Transform partTransform = meshRends[i].transform;

                if (partTransform.parent != null)
                {
                    Transform bone;
                    // The local values are read before reparenting, because SetParent with
                    // worldPositionStays true rewrites them; they are written back afterwards,
                    // with the position scaled by importScale.
                    Vector3 localPos = partTransform.localPosition * importScale;
                    Vector3 localScale = partTransform.localScale;

                    Quaternion localRot = partTransform.localRotation;
                    // A prefab parent named B maps to the skeleton transform named B, so the
                    // object follows that bone.
                    if (skeletonBones.FindBone(partTransform.parent.name, out bone))
                    {
                        partTransform.SetParent(bone, true);
                        partTransform.localPosition = localPos;
                        partTransform.localScale = localScale;
                        partTransform.localRotation = localRot;
                    }
                    else
                    {
                        Debug.Log("Model " + partTransform.name + " nije zakacen za kost iz skeleta.");
                        // With no matching bone, the object goes under this GameObject with its
                        // world placement kept, and it does not follow any bone.
                        partTransform.SetParent( this.transform );
                    }
                }
                else
                {
                    // A renderer whose transform has no parent is on the prefab root itself; it is
                    // kept under this GameObject without bone mapping.
                    partTransform.SetParent( this.transform );
                }

                tmpModel.partsOfModel[total] = meshRends[i].gameObject;
                // Unlike the skinned copies above, these objects keep currentLayer.
                tmpModel.partsOfModel[total].layer = currentLayer;
                total++;
            }
        }

        for (int i = 0; i < particles.Length; i++)
        {
            // Only references are stored; particle objects are not moved out of newPart.
            tmpModel.particlesOfModel[i] = particles[i].gameObject;
        }

        // Destroying the instance removes everything still under it, including the original
        // skinned renderers whose mesh and materials now live on the copies.
        Destroy(newPart);

        return tmpModel;
    }

    IEnumerator ApplyCloth(Cloth tmpCloth, GameObject skinHolder)
    {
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

        // If there are sphere colliders, attach them to cloth piece
        ClothSphereColliderPair[] sphereColiders = tmpCloth.sphereColliders;
        CapsuleCollider[] capsuleColiders = tmpCloth.capsuleColliders;

        Debug.Log(sphereColiders.Length);
        yield return null;


        if (sphereColiders.Length > 0)
        {

            ClothSphereColliderPair[] tmpSphereColiders = new ClothSphereColliderPair[sphereColiders.Length];



            for (int sphereColInd = 0; sphereColInd < sphereColiders.Length; sphereColInd++)
            {

                for (int skeletonSphereColInd = 0; skeletonSphereColInd < skeletonSphereColliders.Length; skeletonSphereColInd++)
                {
                    if ((sphereColiders[sphereColInd].first != null) && (skeletonSphereColliders[skeletonSphereColInd].name == sphereColiders[sphereColInd].first.name))
                    {
                        tmpSphereColiders[sphereColInd].first = skeletonSphereColliders[skeletonSphereColInd];
                    }

                    if ((sphereColiders[sphereColInd].second != null) && (skeletonSphereColliders[skeletonSphereColInd].name == sphereColiders[sphereColInd].second.name))
                    {
                        tmpSphereColiders[sphereColInd].second = skeletonSphereColliders[skeletonSphereColInd];
                    }
                }
            }
            newCloth.sphereColliders = tmpSphereColiders;
        }

        if (capsuleColiders.Length > 0)
        {
            CapsuleCollider[] tmpCapsColiders = new CapsuleCollider[capsuleColiders.Length];

            for (int capColidersInd = 0; capColidersInd < capsuleColiders.Length; capColidersInd++)
            {
                for (int skeletonCapsColliderInd = 0; skeletonCapsColliderInd < skeletonCapsuleColliders.Length; skeletonCapsColliderInd++)
                {
                    if ((capsuleColiders[capColidersInd] != null) && (capsuleColiders[capColidersInd].name == skeletonCapsuleColliders[skeletonCapsColliderInd].name))
                    {
                        tmpCapsColiders[capColidersInd] = skeletonCapsuleColliders[skeletonCapsColliderInd];
                        break;
                    }
                }
            }
            newCloth.capsuleColliders = tmpCapsColiders;
        }
        yield return new WaitForSeconds(2);

        newCloth.SetEnabledFading(true, 5);
        newCloth.enabled = true;

    }

    /// <summary>
    /// Resolves the prefab path from the part name. JERSEY uses neckIndex, so neckIndex 1 gives
    /// "Parts/JERSEY/model1". BEARD and HAIR pick a number from 0 up to but not including
    /// beardNumber or hairNumber. Every other name uses "Parts/&lt;name&gt;/model". It also records
    /// the jersey and shorts keys for the Get methods.
    /// </summary>
    private GameObject InstantiatePart(int _modelID)
    {
        string partName;
        string path;

        partsInfo.TryGetValue( _modelID, out partName );

        switch (partName)
        {
            case "JERSEY":
                jerseyIndex = _modelID;
                path = "Parts/" + partName + "/model"+neckIndex;
                
                break;

            case "SHORTS":
                shortsIndex = _modelID;
                path = "Parts/" + partName + "/model";

                break;

            case "BEARD":
                // Integer Random.Range excludes its upper bound, so a beardNumber of 0 or 1 always
                // gives model0.
                path = "Parts/" + partName + "/model"+UnityEngine.Random.Range(0,beardNumber);
                break;
            case "HAIR":
                path = "Parts/" + partName + "/model" + UnityEngine.Random.Range(0, hairNumber);
                break;

            default:
                path = "Parts/" + partName + "/model";
                break;


        }

        // If no GameObject exists at the path, Resources.Load returns null and Instantiate throws.
        return Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject;
    }

    /// <summary>
    /// Copies only the mesh and materials; the caller assigns the root bone and bones.
    /// </summary>
    private SkinnedMeshRenderer AddSkinnedMeshRenderer(SkinnedMeshRenderer _source, GameObject _target)
    {
        SkinnedMeshRenderer skinMeshRend = _target.AddComponent<SkinnedMeshRenderer>();
        skinMeshRend.sharedMesh = _source.sharedMesh;
        skinMeshRend.sharedMaterials = _source.sharedMaterials;

        return skinMeshRend;
    }

    /// <summary>
    /// Keeps the order of the source bones, since skin weights refer to bones by index; names
    /// missing from the catalogue yield null entries at those positions.
    /// </summary>
    private Transform[] TranslateTransforms(Transform[] _sources, TransformCatalog _transformCatalog)
    {
        Transform[] tmpTransform = new Transform[_sources.Length];

        for (int i = 0; i < _sources.Length; i++)
        {
            _transformCatalog.FindBone(_sources[i].name, out tmpTransform[i]);
        }

        return tmpTransform;
    }

    /// <summary>
    /// Deletes every created part and the shared skeleton and leaves partObject empty, so Show,
    /// Hide and Get calls need a new InitialiseSlot afterwards.
    /// </summary>
    public void DestroyHorse()
    {
        for (int i = 0; i < partObject.Length; i++)
        {
            if(partObject[i] != null)
                partObject[i].DeleteObjects();
        }

        partObject = new IndividualModel[] { };

        Destroy( skeletonObject );
    }

    /// <summary>
    /// Splits the PartsInfo text on commas and each entry on underscores: "0_HAIR,1_JERSEY" gives
    /// {0: "HAIR", 1: "JERSEY"}. Only the text before the first underscore is the key, and only the
    /// text up to the second underscore is the name. A non-numeric key makes int.Parse throw, an
    /// entry without an underscore throws IndexOutOfRangeException, and a repeated key makes Add
    /// throw.
    /// </summary>
    public Dictionary<int, string> GetPartsInfo()
    {
        int key;
        string value;

        TextAsset texAsset = Resources.Load("Parts/PartsInfo") as TextAsset;
         string fileText = texAsset.text;
         string[] partsData = fileText.Split(new char[] { ',' });

         Dictionary<int, string> tmpParts = new Dictionary<int, string>();
        foreach (string data in partsData)
        {
            key =  int.Parse(data.Split(new char[] { '_' })[0]);
            value = data.Split(new char[] { '_' })[1];
             tmpParts.Add(key, value);

        }

        return tmpParts;
    }

    /// <summary>
    /// Rebuilds the part even when it is already shown, which is how a changed prefab choice, such
    /// as a new neckIndex, takes effect; an index outside partObject throws.
    /// </summary>
    public void ShowPart(int index)
    {
        if (partObject[index] != null)
            partObject[index].DeleteObjects();

        partObject[index] = CreatePart(index);
    }

    /// <summary>
    /// Leaves a null slot, which GetJerseyMesh and GetShortsMesh cannot handle for their parts.
    /// </summary>
    public void HidePart(int index)
    {
        if (partObject[index] != null)
            partObject[index].DeleteObjects();

        partObject[index] = null;
    }

    /// <summary>
    /// The new neckIndex takes effect when ShowPart recreates the jersey through InstantiatePart;
    /// jerseyIndex must already have been set by creating the jersey once.
    /// </summary>
    public void ChangeJersey(int index)
    {
        neckIndex = index;
        ShowPart( jerseyIndex );
    }

    /// <summary>
    /// Needs a created jersey whose first renderer is skinned; skinned copies come first in
    /// partsOfModel, so this holds when the jersey prefab has any SkinnedMeshRenderer, and the cast
    /// throws otherwise.
    /// </summary>
    public SkinnedMeshRenderer GetJerseyMesh()
    {
        return (SkinnedMeshRenderer)partObject[jerseyIndex].GetRenderers()[0];
    }
    public SkinnedMeshRenderer GetShortsMesh()
    {
        return (SkinnedMeshRenderer)partObject[shortsIndex].GetRenderers()[0];
    }

    #region private classes
    /// <summary>
    /// Keys are transform names, so two transforms with the same name under the skeleton make Add
    /// throw while cataloguing; lookups are case-sensitive.
    /// </summary>
    private class TransformCatalog
    {
        private Dictionary<string, BoneInfo> catalogue;

        public TransformCatalog(Transform _transform)
        {
            catalogue = new Dictionary<string, BoneInfo>();
            Catalog(_transform);
        }

        /// <summary>
        /// Recurses depth first from the given transform, so the skeleton root itself is catalogued
        /// too.
        /// </summary>
        private void Catalog(Transform _trans)
        {
            // initial tmp skeleton bones
            catalogue.Add(_trans.name, new BoneInfo(_trans));

            foreach (Transform t in _trans)
            {
                Catalog(t);
            }
        }

        /// <summary>
        /// Must pair with Restore; calling it twice overwrites the saved pose with the initial
        /// pose.
        /// </summary>
        public void SaveAndReset()
        {
            foreach (BoneInfo bone in catalogue.Values)
            {
                bone.SaveAndReset();
            }
        }

        public void Restore()
        {
            foreach (BoneInfo bone in catalogue.Values)
            {
                bone.Restore();
            }
        }

        /// <summary>
        /// Returns false with a null transform for names not in the catalogue.
        /// </summary>
        public bool FindBone(string _name, out Transform _transform)
        {
            _transform = null;

            BoneInfo tmpBone = new BoneInfo();

            if (catalogue.TryGetValue(_name, out tmpBone))
            {
                _transform = tmpBone.transform;
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Holds two poses. The start fields are captured once at construction and never change, while
    /// the curent fields hold the pose saved by the last SaveAndReset. Restore without an earlier
    /// SaveAndReset writes back the construction pose.
    /// </summary>
    private class BoneInfo
    {
        public string name;
        public Transform transform;
        private Vector3 startPosition;
        private Quaternion startRotation;
        private Vector3 startScale;
        private Vector3 curentPosition;
        private Quaternion curentRotation;
        private Vector3 curentScale;

        public BoneInfo()
        {
            transform = null;
            name = string.Empty;
        }

        public BoneInfo(Transform _transform)
        {
            // initial tmp skeleton bones
            transform = _transform;
            name = _transform.name;
            startPosition = _transform.localPosition;
            startRotation = _transform.localRotation;
            startScale = _transform.localScale;

            curentPosition = startPosition;
            curentRotation = startRotation;
            curentScale = startScale;
        }

        public void SaveAndReset()
        {
            curentPosition = transform.localPosition;
            curentRotation = transform.localRotation;
            curentScale = transform.localScale;

            transform.localPosition = startPosition;
            transform.localRotation = startRotation;
            transform.localScale = startScale;
        }

        public void Restore()
        {
            transform.localPosition = curentPosition;
            transform.localRotation = curentRotation;
            transform.localScale = curentScale;
        }
    }

    /// <summary>
    /// Svaki jedna klasa igraca ima: actualID, partsOfModel[] i particlesOfModel[].
    /// </summary>
    private class IndividualModel
    {
        public int actualID;
        public GameObject[] partsOfModel;
        public GameObject[] particlesOfModel;

        public IndividualModel(int _ID, int _numberOfParts, int _numberOfParticles)
        {
            actualID = _ID;
            partsOfModel = new GameObject[_numberOfParts];
            particlesOfModel = new GameObject[_numberOfParticles];
        }

        public Renderer[] GetRenderers()
        {
            // The result follows partsOfModel order and skips objects without a Renderer, so its
            // indices can differ from partsOfModel indices.
            List<Renderer> tmpRenderers = new List<Renderer>();

            for (int i = 0; i < partsOfModel.Length; i++)
            {
                Renderer newRenderer = partsOfModel[i].GetComponent<Renderer>();

                if (newRenderer != null)
                {
                    tmpRenderers.Add(newRenderer);
                }
            }

            return tmpRenderers.ToArray();
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame; the null check skips particle objects that
        /// Unity already reports as destroyed, for example along with the prefab instance.
        /// </summary>
        public void DeleteObjects()
        {
            for (int i = 0; i < partsOfModel.Length; i++)
            {
                Destroy(partsOfModel[i]);
            }

            for (int i = 0; i < particlesOfModel.Length; i++)
            {
                if (particlesOfModel[i] != null)
                    particlesOfModel[i].GetComponent<ParticleSystem>().Stop();
            }
        }

        public void ShowObjects()
        {
            for (int i = 0; i < partsOfModel.Length; i++)
            {
                partsOfModel[i].SetActive(true);
            }
        }

        public void HideObjects()
        {
            for (int i = 0; i < partsOfModel.Length; i++)
            {
                partsOfModel[i].SetActive(false);
            }
        }
    }

    private class IndividualModelMaterial
    {
        private MaterialPropertyBlock[] allBlocks;
        private Renderer[] allRenderers;
        private int numberOfMaterials;

        public IndividualModelMaterial(IndividualModel model)
        {
            allRenderers = model.GetRenderers();
            numberOfMaterials = allRenderers.Length;

            allBlocks = new MaterialPropertyBlock[numberOfMaterials];

            for (int i = 0; i < numberOfMaterials; i++)
            {
                allBlocks[i] = new MaterialPropertyBlock();
                allRenderers[i].GetPropertyBlock(allBlocks[i]);
            }
        }

        public void UpdateMaterial()
        {
            for (int i = 0; i < numberOfMaterials; i++)
            {
                allRenderers[i].SetPropertyBlock(allBlocks[i]);
            }
        }

        public void SetTexture(string nodeName, Texture tex)
        {
            for (int i = 0; i < numberOfMaterials; i++)
            {
                allBlocks[i].SetTexture(nodeName, tex);
            }
        }

        public void SetColor(string nodeName, Color col)
        {
            for (int i = 0; i < numberOfMaterials; i++)
            {
                allBlocks[i].SetColor(nodeName, col);
            }
        }
    }
    #endregion
}
