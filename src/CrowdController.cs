/*
 * Builds crowds from flat quads. Start deals each CrowdPositions object's points at random into
 * CrowdObjAmount groups, and each group becomes one child object with a single combined mesh and
 * its own material. Each material gets a random texture pair and two SpriteObjects, idle and
 * happy, which Update advances every frame. ChangeCrowdState starts a blend that CheckCrowdState
 * eases between 0 and 1 on every material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;



/// <summary>
/// Resolves the shader property names to integer IDs once, so the materials can be set by ID.
/// crowdTexName is also kept as a string and handed to SpriteObject.textureName.
/// </summary>
public class PropertyIDs
{
    public string crowdTexName = "_CrowdTex";
    public string crowdAlphaTexName = "_CrowdAlpha";

    public int GridWidth;
    public int GridHeight;
    public int CrowdTex;
    public int CrowdAlphaTex;
    public int HappyToIdle;
    public int FrameIdle;
    public int FrameHappy;

    public PropertyIDs()
    {
        CrowdTex = Shader.PropertyToID(crowdTexName);
        CrowdAlphaTex = Shader.PropertyToID(crowdAlphaTexName);
        HappyToIdle = Shader.PropertyToID("_happyToIdle");
        FrameIdle = Shader.PropertyToID("_TileHappy");
        FrameHappy = Shader.PropertyToID("_TileIdle");
        GridWidth = Shader.PropertyToID("_GridWidth");
        GridHeight = Shader.PropertyToID("_GridHeight");
    }
}

/// <summary>
/// Draws amount entries at random from _pos without replacement. Each chosen entry is removed from
/// the caller's list, so groups built one after another from the same list never share a position.
/// </summary>
class BreakedPositions
{
    public List<CrowdCurrentPosition> Positions= new List<CrowdCurrentPosition>();

    public BreakedPositions(List<CrowdCurrentPosition> _pos, int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            int index = Random.Range(0,_pos.Count);
            Positions.Add(_pos[index]);
            _pos.RemoveAt(index);
        }
    }
}

public struct CrowdCurrentPosition
{
    public Vector3 Position;
    public CrowdPositions Target;

    public CrowdCurrentPosition(Vector3 position, CrowdPositions target)
    {
        Position = position;
        Target = target;
    }
}



public class CrowdController : MonoBehaviour
{
    public string ShaderName;
    public List<Texture2D> Textures;
    public List<Texture2D> Masks;
    public List<int> TileX;
    public List<int> TileY;
    public List<CrowdPositions> PositionObjects;
	public Vector2 MeshSize;
    public int CrowdObjAmount;

	public List<int> StartFrame;
	public List<int> EndFrame;

	public int Fps;

    private List<Material> _materials = new List<Material>();
    private Shader _shader;
    private PropertyIDs _propIDs;

    List<CrowdCurrentPosition> _allPositions = new List<CrowdCurrentPosition>();

    List<BreakedPositions> _breakedPositions = new List<BreakedPositions>();

    List<SpriteObject> _animSpriteObjects = new List<SpriteObject>();

    public Mesh _meshPattern;

    /// <summary>
    /// _stateTimer is the blend value from 0 to 1 that is sent as _happyToIdle. It heads to 0 while
    /// _isIdle is true and to 1 otherwise, and _stateChanged stays true until it arrives.
    /// </summary>
    private bool _isIdle = true;
    bool _stateChanged = false;
    float _stateTimer = 0;

    private List<UnityEngine.Object> _allInstance = new List<UnityEngine.Object>();

    void Start()
    {
        _propIDs = new PropertyIDs();

        _meshPattern = CreateMesh();
        _allInstance.Add(_meshPattern);
        _shader = Shader.Find(ShaderName);

        for (int i = 0; i < PositionObjects.Count; i++)
        {
            List<CrowdCurrentPosition> positions = PositionObjects[i].createPositions();
            // Every group except the last takes positions.Count / CrowdObjAmount, and the last
            // takes whatever remains: 10 positions in 3 groups gives 3, 3 and 4. When
            // CrowdObjAmount is 0 the inner loop never runs, so those positions form no group.
            int groupSize = positions.Count / (CrowdObjAmount == 0 ? 1 : CrowdObjAmount);

            for (int j = 0; j < CrowdObjAmount; j++)
            {
                if (j == CrowdObjAmount - 1)
                {
                    _breakedPositions.Add(new BreakedPositions(positions, positions.Count));
                    break;
                }
                _breakedPositions.Add(new BreakedPositions(positions, groupSize));
            }
        }

        for (int i = 0; i < _breakedPositions.Count; i++)
        {
            CreateCrowdGameObject(_breakedPositions[i].Positions);
        }
    }

    private void Update()
    {
        for (int i = 0; i < _animSpriteObjects.Count; i++)
        {
            _animSpriteObjects[i].FrameEngine();
        }

        CheckCrowdState();
    }

    Mesh CreateMesh()
    {
        Mesh mesh = new Mesh();
        mesh.name = "CrowdPlaneMesh";
        // The quad is MeshSize.x wide, centred on x, and rises from y = 0 to MeshSize.y, so each
        // copy stands on its crowd point rather than being centred on it.
        mesh.vertices = new Vector3[]
        {
                new Vector3(-MeshSize.x/2 , 0, 0 ), new Vector3(-MeshSize.x/2 , MeshSize.y, 0 ),
                new Vector3(MeshSize.x /2 , MeshSize.y, 0 ), new Vector3( MeshSize.x /2, 0, 0 )
        };
        mesh.uv = new Vector2[]
        {
                new Vector2(0, 0), new Vector2(0, 1),
                new Vector2(1, 1), new Vector2(1, 0)
        };
        mesh.triangles = new int[] { 0, 1, 3, 1, 2, 3 };
        mesh.RecalculateNormals();

        return mesh;
    }

    /// <summary>
    /// Orders by Level, highest first. When a has the lower Level it returns 1 and goes after b, so
    /// Levels 1, 3, 2 sort as 3, 2, 1. Equal Levels compare as 0, and List.Sort is not stable.
    /// </summary>
    private int ComparerPosition(CrowdCurrentPosition a, CrowdCurrentPosition b)
    {
        if (a.Target.Level == b.Target.Level)
            return 0;

        if (a.Target.Level < b.Target.Level)
            return 1;
        return -1;
    }

    GameObject CreateCrowdGameObject(List<CrowdCurrentPosition> positionList)
    {
        GameObject crowdObject = new GameObject();
        Material crowdMaterial = new Material(_shader);
        // Textures holds pairs, so this picks a pair index, and the maximum is exclusive: 6
        // textures give 0, 1 or 2. Even slots (index*2) supply the idle clip and odd slots
        // (index*2+1) the happy clip's frame range.
        int textureIndex = Random.Range(0, Textures.Count / 2);

        crowdMaterial.SetTexture(_propIDs.CrowdTex, Textures[textureIndex * 2]);
        crowdMaterial.SetTexture(_propIDs.CrowdAlphaTex, Masks[textureIndex * 2]);
        _materials.Add(crowdMaterial);

        positionList.Sort(ComparerPosition);

        CombineInstance[] combine = new CombineInstance[positionList.Count];

        for (int i = 0; i < positionList.Count; i++)
        {
            combine[i].mesh = _meshPattern;

            // Each quad faces along its point's direction from the world origin, flattened so it
            // stays upright. The point is then pushed outward along that direction by a random 0
            // to 1 units.
            Vector3 lookDirection = positionList[i].Position.normalized;
            lookDirection.y = 0;
            Quaternion rot = Quaternion.LookRotation(lookDirection);
            Vector3 pos = positionList[i].Position + (positionList[i].Position.normalized * Random.Range(0f, 1f));
            Vector3 cameraOrientation = Vector3.one;

            combine[i].transform = Matrix4x4.TRS(pos, rot, cameraOrientation);
        }

        Mesh finalMesh = new Mesh();
        finalMesh.CombineMeshes(combine);

        MeshFilter meshFilter = crowdObject.AddComponent<MeshFilter>();
        MeshRenderer rend = crowdObject.AddComponent<MeshRenderer>();
       
        meshFilter.mesh = finalMesh;
        rend.material = crowdMaterial;

        // anim and animHappy share crowdMaterial but write to different clipIDs, so both clips
        // keep advancing. The integer Random.Range excludes endFrame, so each clip starts
        // somewhere in [startFrame, endFrame).
        SpriteObject anim = new SpriteObject();
       

		anim.startFrame = StartFrame[textureIndex*2];
		anim.endFrame = EndFrame[textureIndex*2];
		anim.currentFrame = Random.Range(anim.startFrame, anim.endFrame);

		anim.fps = Fps;
        anim.spriteMaterial = crowdMaterial;

		crowdMaterial.SetInt(_propIDs.GridWidth, TileX[textureIndex]);
		crowdMaterial.SetInt(_propIDs.GridHeight, TileY[textureIndex]);

		anim.uvTileX = TileX[textureIndex];
		anim.uvTileY = TileY[textureIndex];
        anim.clipID = _propIDs.FrameIdle;

        SpriteObject animHappy = new SpriteObject();

		animHappy.startFrame = StartFrame[textureIndex*2+1];
		animHappy.endFrame = EndFrame[textureIndex*2+1];
		animHappy.currentFrame = Random.Range(animHappy.startFrame, animHappy.endFrame);

        animHappy.fps = Fps;
        animHappy.spriteMaterial = crowdMaterial;
        animHappy.textureName = _propIDs.crowdTexName;

		animHappy.uvTileX = TileX[textureIndex];
		animHappy.uvTileY = TileY[textureIndex];
        animHappy.clipID = _propIDs.FrameHappy;


        _animSpriteObjects.Add(anim);
        _animSpriteObjects.Add(animHappy);

        crowdObject.transform.SetParent(transform);

        _allInstance.Add(crowdObject);
        _allInstance.Add(crowdMaterial);
        _allInstance.Add(finalMesh);

        return crowdObject;
    }

    void CheckCrowdState()
    {
        if (_stateChanged)
        {
            if (_isIdle)
            {
                // The timer moves 4 times the fixed step per call: with a 0.02 step that is 0.08
                // per call, or about 13 calls from one end to the other.
                _stateTimer -=  Time.fixedDeltaTime * 4;
            }
            else
            {
                _stateTimer += Time.fixedDeltaTime * 4;
            }

            for (int i = 0; i  < _animSpriteObjects.Count; i++)
            {
                _animSpriteObjects[i].spriteMaterial.SetFloat(_propIDs.HappyToIdle, _stateTimer);
            }

            // Pinning the timer to 1 or 0 and clearing _stateChanged ends the transition; later
            // calls do nothing until ChangeCrowdState is called again.
            if (_stateTimer >= 1)
            {
                _stateTimer = 1;
                _stateChanged = false;
            }

            if (_stateTimer <= 0)
            {
                _stateTimer = 0;
                _stateChanged = false;
            }
        }
    }

    /// <summary>
    /// A call in the middle of a transition just reverses direction from the current timer value,
    /// so the blend does not jump.
    /// </summary>
    public void ChangeCrowdState()
    {
        _isIdle = !_isIdle;
        _stateChanged = true;
    }

    void OnDestroy()
    {
        DestroyAllInstance();
    }

    /// <summary>
    /// Tracks the crowd GameObjects and the materials and meshes made with new. Such materials and
    /// meshes are not released along with their objects.
    /// </summary>
    void DestroyAllInstance()
    {
       for (int i = 0; i < _allInstance.Count; i++)
        {
            Destroy(_allInstance[i]);
        }
    }
}
