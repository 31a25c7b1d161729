/*
 * Projects a camera-video patch onto child renderers tagged "ARUVPatch" whenever a helper quad
 * under this object lies fully on screen. Awake gives all patch renderers one shared material,
 * creates the quad, hides the renderers and computes the scale and offset uniforms from the video
 * texture sizes. Each Update tests the quad's four corners against the screen and fires OnScreenIn
 * or OnScreenOut only on a change of state. In Dynamic mode the live video texture is bound and
 * the model-view-projection matrix is refreshed every frame. Otherwise one frame is copied into a
 * Texture2D by a coroutine, together with the matrix of that moment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using Vuforia;

public class ARUVMappingBhvr : MonoBehaviour {
	[System.Serializable]
	public class BoolEvent : UnityEvent<bool>
	{

	}

	/// <summary>
	/// Chooses between the live video texture (true) and a frozen captured frame (false) in the
	/// screen-in and screen-out handlers and in Update.
	/// </summary>
	public bool Dynamic { get; set; }

	/// <summary>
	/// When left empty, this is filled with every child renderer tagged "ARUVPatch", including
	/// inactive ones.
	/// </summary>
	public Renderer[] PicthRenderers;
	/// <summary>
	/// Raised by UpQuadInScreen only when the quad goes from partly off screen to fully on screen;
	/// Awake attaches OnScreenInHandler.
	/// </summary>
	public UnityEvent OnScreenIn;
	public UnityEvent OnScreenOut;

	private bool isDebug = false;

	private GameObject mQuad;
	private Renderer mPatchRenderer;
	private Texture2D mPatchTexture = null;
	private MeshRenderer mQuadMeshRenderer;
	private TextureRenderer mTextureRender;
	private Texture2D mPatchTexture2d;

	private Image.PIXEL_FORMAT m_PixelFormat = Image.PIXEL_FORMAT.GRAYSCALE;

	/// <summary>
	/// Stays true until the first screen-in, so a screen-out before then captures no frame.
	/// </summary>
	private bool mFirstScreenIn = true;
	/// <summary>
	/// Update writes this back as the world rotation every frame, so the quad keeps the orientation
	/// it had at creation whatever its parent does.
	/// </summary>
	private Quaternion mQuadQuaternion;

	/// <summary>
	/// Defaults only; InitSizeAndScale overwrites both scales and both offsets from the video
	/// texture info.
	/// </summary>
	public float _xScale = 0.7f;
	public float _yScale = 0.7f;

	public float _xOffset = 0.0f;
	public float _yOffset = 0.0f;

	private Material mPatchMat;

	/// <summary>
	/// Last on-screen state, so that events fire on transitions and not every frame.
	/// </summary>
	private bool mQuadInScreen = false;

	private void Awake()
	{
		if (VuforiaBehaviour.Instance == null || !VuforiaBehaviour.Instance.isActiveAndEnabled) {
			enabled = false;
			Destroy (this);
			return;
		}

		// Must run before InitQuad and InitRenders, which both assign mPatchMat.
		InitMat ();

		InitQuad ();

		InitRenders ();
		// The patch stays hidden until a screen-in shows it; ShowRenderers needs mQuad, so
		// InitQuad must run first.
		ShowRenderers (false);

		mPatchTexture = VuforiaRenderer.Instance.VideoBackgroundTexture;

		VuforiaRenderer.Vec2I texSize = VuforiaRenderer.Instance.GetVideoTextureInfo ().textureSize;
		// CPU-side copy of the video texture size that receives captured pixels in
		// CapturePatchTexture.
		mPatchTexture2d = new Texture2D (texSize.x, texSize.y);

		mTextureRender = new TextureRenderer (mPatchTexture, 0, new Vector2 (texSize.x, texSize.y));

		OnScreenIn.AddListener (OnScreenInHandler);

		OnScreenOut.AddListener (OnScreenOutHandler);

		InitSizeAndScale ();
	}

	private void InitQuad () 
	{
		mQuad = GameObject.CreatePrimitive(PrimitiveType.Quad);
		mQuad.transform.SetParent (transform);
		mQuad.transform.rotation = UnityEngine.Quaternion.Euler(90f,0f,0f);
		mQuad.transform.localPosition = Vector3.zero;
		mQuad.gameObject.name = "mQuad";
		mQuadQuaternion = mQuad.transform.localRotation;

		mQuadMeshRenderer = mQuad.GetComponent<MeshRenderer> ();

		if (isDebug) {
			mQuadMeshRenderer.sharedMaterial = mPatchMat;
		} else {
			// Outside debug, the quad shows a tip texture and is hidden once the target is on
			// screen.
			mQuadMeshRenderer.sharedMaterial = new Material (Shader.Find ("Sprites/Default"));
			mQuadMeshRenderer.sharedMaterial.mainTexture = Resources.Load<Texture2D>("Textures/ARAlignTips");
		}

	}

	private void InitMat()
	{
		Shader sr = Shader.Find ("Custom/CameraTargetPatch");
		mPatchMat = new Material(sr);
	}

	private void InitSizeAndScale()
	{
		if (mPatchTexture == null || mQuad == null) {
			return;
		}

		VuforiaRenderer.Vec2I textureSize = VuforiaRenderer.Instance.GetVideoTextureInfo ().textureSize;
		VuforiaRenderer.Vec2I imageSize = VuforiaRenderer.Instance.GetVideoTextureInfo ().imageSize;

		// Width-to-height ratios of the screen and of the camera image.
		float screenWidth = (1.0f * Screen.width) / (1.0f * Screen.height);

		float imgWidth = (1.0f * imageSize.x) / (1.0f * imageSize.y);

		float xAspectRatio = imgWidth / screenWidth;
		// Example: a 640x480 image in a 1024x512 texture on a 1920x1080 screen gives xScale
		// 640/1024 = 0.625, xAspectRatio 1.333/1.778 = 0.75 and yScale 480/512 * 0.75 = 0.703.
		_xScale = (imageSize.x *1.0f) / (textureSize.x * 1.0f);
		_yScale = (imageSize.y * 1.0f) / (textureSize.y * 1.0f) * xAspectRatio;

		// The material is shared, so these values reach every patch renderer.
		mPatchRenderer.sharedMaterial.SetFloat ("_xScale", _xScale);
		mPatchRenderer.sharedMaterial.SetFloat ("_yScale", _yScale);

		// Centres the scaled patch: (1 - 0.625) / 2 = 0.1875 with the numbers above.
		_xOffset = (1 - _xScale) / 2.0f;
		// Like the x offset, the y offset centres the scaled patch: with the numbers above it is
		// (1 - 0.703) / 2 = 0.148.
		_yOffset = (1 - _yScale) / 2.0f;

		mPatchRenderer.sharedMaterial.SetFloat ("_xOffset", _xOffset);
		mPatchRenderer.sharedMaterial.SetFloat ("_yOffset", _yOffset);
	}


	private void InitRenders()
	{
		if (PicthRenderers == null || PicthRenderers.Length == 0) {
			PicthRenderers = GetPatchRenderers ();
		}

		foreach (Renderer r in PicthRenderers) {
			// All patch renderers share one material, so the floats and textures set through
			// mPatchRenderer reach every one of them.
			r.sharedMaterial = mPatchMat;
		}

		if (PicthRenderers.Length > 0) {
			// Only the first renderer is kept, as a handle to the shared material.
			mPatchRenderer = PicthRenderers [0];
		}
	}

	public void ShowRenderers(bool show)
	{
		// Toggles every child renderer except the quad, not only the patch renderers.
		Renderer[] tmpRenders = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in tmpRenders) {
			if (r.gameObject.GetInstanceID() != mQuad.gameObject.GetInstanceID()) {
				if (r.enabled != show) { 
					r.enabled = show;
				}
			}
		}
	}

	private Renderer[] GetPatchRenderers ()
	{
		Renderer[] children = GetComponentsInChildren<Renderer>(true);
		List<Renderer> list = new List<Renderer>();

		foreach (Renderer r in children) {
			if (r.gameObject.CompareTag ("ARUVPatch")) {
				list.Add (r);
			}
		}

		return list.ToArray ();
	} 

	void Update() 
	{
		// In static mode the matrix is not updated here; CapturePatchTexture sets it once, at
		// capture time.
		if (Dynamic && mQuadInScreen) {
			UpMaterialMVP();

		}

		UpQuadInScreen();

		mQuad.transform.rotation = mQuadQuaternion;
	}

	void OnEnable () {
		mQuad.gameObject.SetActive (true);
	}

	void OnDisable () {
		// Resets the state so that a later enable fires OnScreenIn again when the quad is on
		// screen.
		OnScreenOut.Invoke ();
		mQuadInScreen = false;
		ShowRenderers (false);
	}

	void OnDestroy () {
		if (mTextureRender != null) {
			mTextureRender.Destroy ();
		}
	}

	private void OnScreenInHandler()
	{
		if (Dynamic) {
			// Live mode shows the renderers at once; static mode shows them only after the capture
			// coroutine has run, 1.5 seconds later.
			PatchVideoTexture ();
			CameraDevice.Instance.SetFocusMode (CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO); 
			ShowRenderers (true);
		} else {
			CameraDevice.Instance.SetFocusMode (CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO); 
			PatchTexture (1.5f);
		}

		mFirstScreenIn = false;

		if (!isDebug) {
			mQuad.gameObject.SetActive (false);
		}
	}

	#region unity
	private void OnGUI(){
		// Debug-only panel; the buttons labelled scale change the offsets by 0.02 and push them to
		// the material every GUI call.
		if (isDebug && mPatchTexture != null) {
			VuforiaRenderer.Vec2I vbsize = VuforiaRenderer.Instance.GetVideoBackgroundConfig ().size;
			VuforiaRenderer.Vec2I txsize = VuforiaRenderer.Instance.GetVideoTextureInfo ().textureSize;
			VuforiaRenderer.Vec2I imgsize = VuforiaRenderer.Instance.GetVideoTextureInfo ().imageSize;
			string s1 = string.Format (" vbsize X {0} Y {1} ,txsize X {2} Y {3} ,imgsize X {4} Y {5} , ",vbsize.x,vbsize.y,
				txsize.x,txsize.y,
				imgsize.x,imgsize.y);
			GUILayout.Button (s1);
			GUILayout.Button (string.Format ("tmpTx2d {0} x {1}",mPatchTexture2d.width,mPatchTexture2d.height));
			GUILayout.Button (string.Format ("_xScale{0} , _yScale {1}",_xScale,_yScale));

			GUILayout.Button (string.Format ("_xOffset{0} , _yOffset {1}",_xOffset,_yOffset));

			if (GUILayout.Button (string.Format ("_xScale +++++\n++++++\n++++++++++\n++++"))) {
				_xOffset += 0.02f;
			}

			if (GUILayout.Button (string.Format ("_xScale-----\n-------\n-----\n-------"))) {
				_xOffset -= 0.02f;
			}

			if (GUILayout.Button (string.Format ("_yScale +++++\n++++++\n++++++++++\n++++"))) {
				_yOffset += 0.02f;
			}

			if (GUILayout.Button (string.Format ("_yScale-----\n-------\n-----\n-------"))) {
				_yOffset -= 0.02f;
			}

			mPatchRenderer.sharedMaterial.SetFloat ("_xOffset", _xOffset);
			mPatchRenderer.sharedMaterial.SetFloat ("_yOffset", _yOffset);
		}
	}
	#endregion

	private void OnScreenOutHandler()
	{
		if (Dynamic) {
			// Leaving the screen in live mode freezes the current frame, so the patch keeps its
			// last image rather than a moving feed.
			if (!mFirstScreenIn) {
				PatchTexture ();
			}
			CameraDevice.Instance.SetFocusMode (CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO); 

			mQuad.gameObject.SetActive (true);
		}
	}

	private void UpQuadInScreen()
	{
		Vector3 worldPosition = mQuad.transform.position;
		float extentsX = mQuadMeshRenderer.bounds.extents.x;
		float extentsZ = mQuadMeshRenderer.bounds.extents.z;
		// Corners are built from the world-space bounds on the x and z axes, which fits a quad
		// laid flat by the 90 degree x rotation.
		Vector3 LBPos = worldPosition + extentsX *  Vector3.left + extentsZ * Vector3.forward ;
		Vector3 RBPos = worldPosition + extentsX * Vector3.right + extentsZ * Vector3.forward;
		Vector3 LTPos = worldPosition + extentsX *  Vector3.left + extentsZ * Vector3.back ;
		Vector3 RTPos = worldPosition +extentsX *  Vector3.right + extentsZ * Vector3.back;
			
		Vector3 LBScreenPos = Camera.main.WorldToScreenPoint(LBPos);
		Vector3 RBScreenPos = Camera.main.WorldToScreenPoint(RBPos);
		Vector3 LTScreenPos = Camera.main.WorldToScreenPoint(LTPos);
		Vector3 RTScreenPos = Camera.main.WorldToScreenPoint(RTPos);
		// All four corners must be inside; one corner outside counts as off screen.
		bool inScreen = PointInScreen(LBScreenPos) && PointInScreen(RBScreenPos) && PointInScreen(LTScreenPos) && PointInScreen(RTScreenPos) ;
		if (inScreen && !mQuadInScreen) {
			mQuadInScreen = true;
			OnScreenIn.Invoke ();
		} else if(!inScreen && mQuadInScreen){
			mQuadInScreen = false;
			OnScreenOut.Invoke ();
		}
	}

	private void UpMaterialMVP () {
		if (mPatchRenderer == null) {
			return;
		}

		// GL.GetGPUProjectionMatrix converts the camera projection to the graphics API's
		// convention; false means the target is not a render texture.
		Matrix4x4 projMat = GL.GetGPUProjectionMatrix (Camera.main.projectionMatrix, false);
		Matrix4x4 viewMat = Camera.main.worldToCameraMatrix;
		Matrix4x4 modelMat = mQuad.GetComponent<Renderer>().localToWorldMatrix;
		// The product maps the quad's local space to clip space and is passed to the shader.
		Matrix4x4 MVPMat = projMat * viewMat * modelMat;
		mPatchRenderer.sharedMaterial.SetMatrix ("_MATRIX_MVP", MVPMat);
	}



	private bool PointInScreen(Vector3 point)
	{
		// Bounds are inclusive, so a corner exactly on the screen edge still counts as inside.
		if (point.x < 0 || point.y < 0) {
			return false;
		}

		if (point.x > Screen.width || point.y > Screen.height) {
			return false;
		}

		return true;
	}

	private void PatchVideoTexture()
	{
		if (mPatchRenderer == null || mQuad == null) {
			return;
		}
		if (mPatchTexture == null) {
			Debug.Log(m_PixelFormat + " image is not available yet");
			return;
		}

		mPatchRenderer.sharedMaterial.mainTexture = mPatchTexture;
	}

	private void PatchTexture(float delay = 0)
	{
		// StartCoroutine cannot run on a disabled or inactive behaviour, so the capture is skipped
		// then.
		if (!this.enabled || !gameObject.activeInHierarchy) {
			return;
		}

		StartCoroutine(CapturePatchTexture(delay));


	}

	private IEnumerator CapturePatchTexture(float delay)
	{
		if (delay != 0) {
			yield return new WaitForSeconds(delay);
		}


        // The pixels and the matrix are taken in the same frame, so the frozen image and its
        // mapping match.
        Color32[] pix = mTextureRender.GetPixels32AndBufferFrame();
        mPatchTexture2d.SetPixels32 (pix);
		UpMaterialMVP ();
        // Apply waits until end of frame, and the texture swap waits one more frame, before the
        // renderers are shown.
        yield return new WaitForEndOfFrame();

		mPatchTexture2d.Apply ();
        yield return 0;
        mPatchRenderer.sharedMaterial.mainTexture = mPatchTexture2d;
		ShowRenderers (true);
    }

}
