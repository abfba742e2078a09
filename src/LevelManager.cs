using UnityEngine;

public class LevelManager : MonoBehaviour {

    public Texture SceneColourLeft; // the colour texture
    public Texture SceneColourRight ;// the colour texture
    public Texture SceneDepthLeft ;// this is the depth image
    public Texture SceneDepthRight ;// this is the grayscale depth image for the right camera.
    public Texture SceneDepthCenter ;
    /// <summary>
    /// Scales the 0..1 depth samples into scene distance, both in shaders and in RaycastManager.
    /// </summary>
    public float SceneDepthRenormalization = 8.0f;
    public Texture SceneNormalsLeft;
    public Texture SceneNormalsRight;
    

    public float LumosStartOffset = 0.0f;// start offset for the marching ray depth tracing
    public float LumosEndOffset = 0.0f; // end offset fro the marching ray..

    /// <summary>
    /// This is the (potential normalized) step distance we use to 
    /// march along the ray and sample the depth map.
    /// </summary>
    public float LumosOffsetGradient = 1.0f;

    public bool useDeferredLight = true;
    public float lightIntensity = 0.89f;
    public float lightRange = 0.27f;

    public AmbientData ambientAudioData;

    protected GameManager gameManager
    {
        get
        {
            if (_gameManager == null)
            {
                _gameManager = Singleton<GameManager>.Instance;
            }
            return _gameManager;
        }
    }

    protected void SetUpLight()
    {
        GameObject[] lightObjects = GameObject.FindGameObjectsWithTag("POINTER_LIGHT");
        // Expects at least one object tagged POINTER_LIGHT; it throws if there are none, and only
        // the first is configured.
        Light l = lightObjects[0].GetComponent<Light>();
        l.intensity = lightIntensity;
        l.range = lightRange;
    }

    private GameManager _gameManager;

    protected PlayerManager playerManager
    {
        get
        {
            if (_playerManager == null)
            {
                _playerManager = Singleton<PlayerManager>.Instance;
            }
            return _playerManager;
        }
    }

    private PlayerManager _playerManager;

    protected AudioManager audioManager
    {
        get
        {
            if (_audioManager == null)
            {
                _audioManager = Singleton<AudioManager>.Instance;
            }
            return _audioManager;
        }
    }

    private AudioManager _audioManager;

    protected VOManager voManager
    {
        get
        {
            if (_voManager == null)
            {
                _voManager = Singleton<VOManager>.Instance;
            }
            return _voManager;
        }
    }

    private VOManager _voManager;
    

    

    public virtual void HandleMessage(string message)
    {
        switch (message)
        {
            
        }
    }

    /// <summary>
    /// This method applies shader texture and parameter globals to
    /// be used during any lumos effects. Call when re-loading a scene.
    /// </summary>
    protected void ApplyShaderGlobals()
    {
        var ray = Singleton<InputManager>.Instance.Raycaster;
        // The left-eye depth is what the pointer ray samples, so it must be a Cubemap for depth
        // hits to happen.
        ray.DepthMap = SceneDepthLeft;
        ray.DepthMapScale = SceneDepthRenormalization;
        // Throws if no object in the scene is tagged DEFERRED_LIGHT.
        GameObject.FindGameObjectWithTag("DEFERRED_LIGHT").GetComponent<Renderer>().enabled = useDeferredLight;

        Shader.SetGlobalTexture("_LeftColour", SceneColourLeft);
        Shader.SetGlobalTexture("_RightColour", SceneColourRight);

        Shader.SetGlobalTexture("_LeftDepth", SceneDepthLeft);
        Shader.SetGlobalTexture("_RightDepth", SceneDepthRight);
        Shader.SetGlobalTexture("_CenterDepth", SceneDepthCenter);

        Shader.SetGlobalTexture("_LeftNormal", SceneNormalsLeft);
        Shader.SetGlobalTexture("_RightNormal", SceneNormalsRight);    

        Shader.SetGlobalFloat("_DepthRenormalization", SceneDepthRenormalization);
    }

    

    /// <summary>
    /// This function applies all lumos variables and should be called when a new scene is loaded
    /// to reinstate all the shader variables used by materials or by the Raycaster.
    /// </summary>
    protected void ApplyLumosVariables()
    {
        var ray = Singleton<InputManager>.Instance.Raycaster;
        ray.DepthMap = SceneDepthLeft;
        ray.DepthMapScale = SceneDepthRenormalization;
        ray.LumosStartOffset = LumosStartOffset;
        ray.LumosEndOffset = LumosEndOffset;
        ray.LumosOffsetGradient = LumosOffsetGradient;
    }

    /// <summary>
    /// Utility method to return a scene object from a given tag name.
    /// </summary>
    private T GetComponentFromObjectWithTag<T>(string TagName)
    {
        var go = GameObject.FindGameObjectWithTag(TagName);
        return go != null ? go.GetComponent<T>() : default(T);
    }
}
