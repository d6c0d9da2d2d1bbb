/*
 * Holds six face textures for a sky box, checks them before use, and each frame moves its own
 * object to the main camera's position so the box stays centred on the viewer. Validate reports
 * problems in stages and stops at the first stage that finds any, so later stages can read texture
 * properties without meeting a missing texture. Update relies on Start having cached the
 * transform, and it re-reads the camera's transform only when Camera.main changes. Enable switches
 * the whole object on or off, which also stops or resumes the per-frame following.
 */
using UnityEngine;

public class KGFSkyBox : KGFObject, KGFIValidator {

    [HideInInspector]
    public Texture2D itsGeneratedTopTexture;

    [HideInInspector]
    public Material itsGeneratedTopMaterial;

    [HideInInspector]
    public Texture2D itsGeneratedBottomTexture;

    [HideInInspector]
    public Material itsGeneratedBottomMaterial;

    public string itsSkyBoxName = string.Empty;

    public Texture2D itsRight;
    public Texture2D itsLeft;
    public Texture2D itsBottom;
    public Texture2D itsTop;
    public Texture2D itsFront;
    public Texture2D itsBack;

    Transform itsTransform;
    Camera itsCamera;
    Transform itsCameraTransform;

    [HideInInspector]
    public MeshRenderer itsTopMeshRenderer;

    [HideInInspector]
    public MeshRenderer itsBottomMeshRenderer;

    /// <summary>
    /// Unity runs Start before the first Update, so itsTransform is set by the time Update writes
    /// to it.
    /// </summary>
    void Start() {
        itsTransform = transform;
    }

    /// <summary>
    /// Builds a message list of errors, checking presence, multiple of 8, squareness, size limit,
    /// format and equal sizes in that order; an empty list means every check passed.
    /// </summary>
    public KGFMessageList Validate() {
        KGFMessageList myMessageList = new KGFMessageList();

        // Once a generated top texture exists, no checks run and an empty list comes back.
        if (itsGeneratedTopTexture != null) {
            return myMessageList;
        }

        if (itsSkyBoxName == string.Empty) {
            myMessageList.AddError("please enter the itsSkyBoxName (e.g. Sunny Sky)");
        }

        // Each missing face adds its own error, so several can be reported together; the stage
        // then returns, because every later check reads width, height or format.
        if (itsRight == null) { myMessageList.AddError("please assign a Texture2D to itsRight"); }
        if (itsLeft == null) { myMessageList.AddError("please assign a Texture2D to itsLeft"); }
        if (itsBottom == null) { myMessageList.AddError("please assign a Texture2D to itsBottom"); }
        if (itsTop == null) { myMessageList.AddError("please assign a Texture2D to itsTop"); }
        if (itsFront == null) { myMessageList.AddError("please assign a Texture2D to itsFront"); }
        if (itsBack == null) { myMessageList.AddError("please assign a Texture2D to itsBack"); }

        if (myMessageList.itsHasErrors) {
            return myMessageList;
        }

        // Mathf.Repeat gives the remainder of the width divided by 8: 512 gives 0 and passes, 500
        // gives 4 and fails. Only the width is tested here; the height is compared in the next
        // stage.
        if (Mathf.Repeat(itsRight.width, 8) != 0) {
            myMessageList.AddError("itsRight size is not 256,512,1024");
        }

        if (Mathf.Repeat(itsLeft.width, 8) != 0) {
            myMessageList.AddError("itsLeft size is not 256,512,1024");
        }

        if (Mathf.Repeat(itsBottom.width, 8) != 0) {
            myMessageList.AddError("itsBottom size is not 256,512,1024");
        }

        if (Mathf.Repeat(itsTop.width, 8) != 0) {
            myMessageList.AddError("itsTop size is not 256,512,1024");
        }

        if (Mathf.Repeat(itsFront.width, 8) != 0) {
            myMessageList.AddError("itsFront size is not 256,512,1024");
        }

        if (Mathf.Repeat(itsBack.width, 8) != 0) {
            myMessageList.AddError("itsBack size is not 256,512,1024");
        }

        if (myMessageList.itsHasErrors) {
            return myMessageList;
        }

        // Because faces are square after this stage, the later width-only checks also bound the
        // height.
        if (itsRight.width != itsRight.height) {
            myMessageList.AddError("itsRight is not a square");
        }

        if (itsLeft.width != itsLeft.height) {
            myMessageList.AddError("itsLeft is not a square");
        }

        if (itsBottom.width != itsBottom.height) {
            myMessageList.AddError("itsBottom is not a square");
        }

        if (itsTop.width != itsTop.height) {
            myMessageList.AddError("itsTop is not a square");
        }

        if (itsFront.width != itsFront.height) {
            myMessageList.AddError("itsFront is not a square");
        }

        if (itsBack.width != itsBack.height) {
            myMessageList.AddError("itsBack is not a square");
        }

        if (myMessageList.itsHasErrors) {
            return myMessageList;
        }

        // A 1024 face passes and a 2048 face fails.
        if (itsRight.width > 1024) {
            myMessageList.AddError("itsRight is bigger than 1024!");
        }

        if (itsLeft.width > 1024) {
            myMessageList.AddError("itsLeft is bigger than 1024!");
        }

        if (itsBottom.width > 1024) {
            myMessageList.AddError("itsBottom is bigger than 1024!");
        }

        if (itsTop.width > 1024) {
            myMessageList.AddError("itsTop is bigger than 1024!");
        }

        if (itsFront.width > 1024) {
            myMessageList.AddError("itsFront is bigger than 1024!");
        }

        if (itsBack.width > 1024) {
            myMessageList.AddError("itsBack is bigger than 1024!");
        }

        if (myMessageList.itsHasErrors) {
            return myMessageList;
        }

        // Faces in any format other than RGBA32 are rejected.
        if (itsRight.format != TextureFormat.RGBA32) {
            myMessageList.AddError("itsRight format is not RGBA32!");
        }

        if (itsLeft.format != TextureFormat.RGBA32) {
            myMessageList.AddError("itsLeft format is not RGBA32!");
        }

        if (itsBottom.format != TextureFormat.RGBA32) {
            myMessageList.AddError("itsBottom format is not RGBA32!");
        }

        if (itsTop.format != TextureFormat.RGBA32) {
            myMessageList.AddError("itsTop format is not RGBA32!");
        }

        if (itsFront.format != TextureFormat.RGBA32) {
            myMessageList.AddError("itsFront format is not RGBA32!");
        }

        if (itsBack.format != TextureFormat.RGBA32) {
            myMessageList.AddError("itsBack format is not RGBA32!");
        }

        if (myMessageList.itsHasErrors) {
            return myMessageList;
        }

        // Every face is compared with the right face, and this runs only after all earlier stages
        // passed; five 512 faces with one 256 face fail here.
        if (itsRight.width != itsLeft.width
            || itsRight.width != itsBottom.width
            || itsRight.width != itsTop.width
            || itsRight.width != itsFront.width
            || itsRight.width != itsBack.width
            ) {
            myMessageList.AddError("all textures must be the same size!");
        }

        return myMessageList;
    }

    /// <summary>
    /// The camera's transform is fetched again only when Camera.main returns a different camera, so
    /// a stable camera costs one lookup and one comparison per frame. If Camera.main is null, the
    /// last cached camera stays in use.
    /// </summary>
    void Update() {
        Camera myCamera = Camera.main;
        if (myCamera != null && myCamera != itsCamera) {
            itsCamera = myCamera;
            itsCameraTransform = itsCamera.transform;
        }

        // Until a main camera has been found, itsCameraTransform is null and the sky box does not
        // move.
        if (itsCameraTransform != null) {
            itsTransform.position = itsCameraTransform.position;
        }
    }

    /// <summary>
    /// Deactivating the game object stops Update, so the sky box stops following the camera until
    /// it is enabled again.
    /// </summary>
    public void Enable(bool theEnable) {
        gameObject.SetActive(theEnable);
    }
}
