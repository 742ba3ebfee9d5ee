/*
 * Builds a level, in the editor or at play time, by appending pieces along x under a shared
 * parent. Turning IsGenerate on runs one batch in Update, making the enabled kinds in a fixed
 * order: simple, single tile, enemy, tile, then the level-complete marker. OnlyOnce blocks repeats
 * until IsGenerate is turned off. Each spawner places its piece after the last child of
 * _PlatFormParent, takes y from the first child, and records the piece in _LastTransform, which
 * the level-complete placement reads. _PlatFormParent needs at least one child before generating.
 */
using UnityEngine;

/// <summary>
/// Lets Update run in edit mode, so ticking IsGenerate in the Inspector generates without entering
/// Play mode.
/// </summary>
[ExecuteInEditMode]
public class InstantiatePlatForm : MonoBehaviour
{
    [Header("Platform Simple")]
    public bool IsSimpleModule;
    public GameObject _PlatFormPrefab;
    public GameObject _EffectPrefab;
    /// <summary>
    /// Gap and width ranges are drawn with Random.Range, which includes both ends for floats.
    /// </summary>
    public float _DistanceMinRange;
    public float _DistanceMaxRange;
    public int _ActiveModules;
    public float _WidthMinRange;
    public float _WidthMaxRange;
    
    [Header("For Enemy")]
    public bool IsEnemy;
    public GameObject _EnemyPrefab;
    public Transform _EnemyParent;
    public int _NoOfEnemyModules;
    public float _DisMinRange;
    public float _DisMaxRange;
    public float _WidthMinimumRange;
    public float _WidthMaximumRange;
    
    [Header("LevelComplete")]
    public bool IslevelComplete;
    public GameObject _LevelCompletePrefab;
    public float _LC_MaxDistanceRange;
    public float _LC_MinDistanceRange;
    [HideInInspector]
    public Transform _LastTransform;
    
    [Header("Constant")]
    public Transform _PlatFormParent;
    public bool IsGenerate;
    public bool OnlyOnce;
    
    [Header("For Tiles PlatForm")] 
    public bool IsTile;
    public GameObject _TilesPlatFormPrefab;
    public GameObject _LeftTilePrefab;
    public GameObject _RightTilePrefab;
    public GameObject _EffectTilePrefab;
    public Material[] _Materials;
    public int _NoOfTileModules;
    /// <summary>
    /// Integer range whose max is excluded, so 6 and 13 give widths 6 to 12.
    /// </summary>
    public int _WidthMainMinRange;
    public int _WidthMainMaxRange;

    [Header("For Single Tile PlatForm")]
    public bool IsSingleTile;
    public GameObject _SingleTilePlatFormPrefab;
    public GameObject _EffectSingleTilePrefab;
    public float _WidthSingleTileMinRange;
    public float _WidthSingleTileMaxRange;
    public int _NoOfSingleTileModules;
    public float _DisSingleTileMinRange;
    public float _DisMaxSingleTileRange;
    /// <summary>
    /// World-unit range for where each lane of a wide tile platform splits. It is divided by the
    /// platform width before use.
    /// </summary>
    public float _WidthTileMinRange = 6f;
    public float _WidthTileMaxRange = 7f;
    /// <summary>
    /// Starts true, so the first single tile goes at z 0 and the next at z 2.
    /// </summary>
    private bool IsRight = true;
    
    
    private void Start()
    {
        
    }

    private void Update()
    {
        // OnlyOnce latches after one batch. Turning IsGenerate off clears it, so the next tick
        // with IsGenerate on generates again.
        if (IsGenerate && OnlyOnce == false)
        {
            OnlyOnce = true;
            if (IsSimpleModule)
            {
                for (int i = 0; i < _ActiveModules; i++)
                {
                    InstantiatePlatFormMehtod();
                }
            }

            if (IsSingleTile)
            {
                for (int i = 0; i < _NoOfSingleTileModules; i++)
                {
                    InstantiateSingleTilePlatForm();
                }
            }


            if (IsEnemy)
            {
                for (int i = 0; i < _NoOfEnemyModules; i++)
                {
                    InstantitateEnemyPlatForm();
                }
            }


            if (IsTile)
            {
                for (int i = 0; i < _NoOfTileModules; i++)
                {
                    InstantiateTilePlatForm();
                }
            }

           

            // Runs last so _LastTransform already points at the newest piece of this batch.
            if (IslevelComplete)
            {
                InstantiateLevelComplete();
            }
        }
        else if (IsGenerate == false)
        {
            OnlyOnce = false;
        }
    }


    public void InstantiatePlatFormMehtod()
    {
        float Dis = CalculateRandom(_DistanceMinRange, _DistanceMaxRange);
        float width = CalculateRandom(_WidthMinRange, _WidthMaxRange);
        
        // New x is the last child's x plus its x scale plus the gap. For example, x 10, scale 5
        // and gap 2 give 17. Y and z are copied from the first child.
        var _newPosition = new Vector3(_PlatFormParent.GetChild(_PlatFormParent.GetChildCount()-1)
                          .transform.position.x + _PlatFormParent
                              .GetChild(_PlatFormParent.GetChildCount()-1)
                              .transform.localScale.x + Dis,
            _PlatFormParent.GetChild(0).transform.position.y,
            _PlatFormParent.GetChild(0).transform.position.z);
        
       GameObject _NewPlatform = Instantiate(_PlatFormPrefab, _newPosition, Quaternion.identity, _PlatFormParent);
       _NewPlatform.transform.localScale = new Vector3(width, _NewPlatform.transform.localScale.y, 
           _NewPlatform.transform.localScale.z);
        // Read later by InstantiateLevelComplete.
        _LastTransform = _NewPlatform.transform;
        
        // The effect's first child is scaled to a quarter of the width, and its third child is
        // moved to x equal to the width (width / 4 * 4). A width of 8 gives an x scale of 2 and x
        // 8.
        GameObject _Effect = Instantiate(_EffectPrefab);
        _Effect.transform.GetChild(0).localScale = new Vector3(width / 4, 1, 1);
        // Setting parent keeps the world pose, so the local position is set explicitly afterwards.
        _Effect.transform.parent = _NewPlatform.transform.GetChild(0).transform;
        _Effect.transform.localPosition = new Vector3(-0.5f, 0.5f, 0f);
        _Effect.transform.GetChild(2).transform.localPosition = new Vector3(width / 4 * 4, 
            _Effect.transform.GetChild(2).transform.localPosition.y, _Effect.transform.GetChild(2).transform.localPosition.z);
        
    }

    public void InstantiateSingleTilePlatForm()
    {
        float Dis = CalculateRandom(_DisSingleTileMinRange, _DisMaxSingleTileRange);
        float width = CalculateRandom(_WidthSingleTileMinRange, _WidthSingleTileMaxRange);
        Vector3 _newPosition;
        
        // Alternates lanes: z 0, then z 2, then z 0, and so on. Unlike the other spawners, z is
        // not copied from the first child.
        if (IsRight)
        {
            IsRight = false;
            _newPosition = new Vector3(_PlatFormParent.GetChild(_PlatFormParent.GetChildCount() - 1)
                                           .transform.position.x + _PlatFormParent
                                               .GetChild(_PlatFormParent.GetChildCount() - 1)
                                               .transform.localScale.x + Dis,
                _PlatFormParent.GetChild(0).transform.position.y,0);
        }
        else
        {
            IsRight = true;
            _newPosition = new Vector3(_PlatFormParent.GetChild(_PlatFormParent.GetChildCount() - 1)
                                           .transform.position.x + _PlatFormParent
                                               .GetChild(_PlatFormParent.GetChildCount() - 1)
                                               .transform.localScale.x + Dis,
                _PlatFormParent.GetChild(0).transform.position.y,2);
        }
        
        GameObject _NewPlatform = Instantiate(_SingleTilePlatFormPrefab, _newPosition, Quaternion.identity, _PlatFormParent);
        _NewPlatform.transform.localScale = new Vector3(width, _NewPlatform.transform.localScale.y, 
            _NewPlatform.transform.localScale.z);
        _LastTransform = _NewPlatform.transform;
        
        GameObject _Effect = Instantiate(_EffectSingleTilePrefab);
        _Effect.transform.GetChild(0).localScale = new Vector3(width / 4, 1, 1);
        _Effect.transform.parent = _NewPlatform.transform.GetChild(0).transform;
        // Same as the simple effect, but raised 0.5 in local z.
        _Effect.transform.localPosition = new Vector3(-0.5f, 0.5f, 0.5f);
        _Effect.transform.GetChild(2).transform.localPosition = new Vector3(width / 4 * 4, 
            _Effect.transform.GetChild(2).transform.localPosition.y, _Effect.transform.GetChild(2).transform.localPosition.z);
    }
    
    float CalculateRandom(float _Min, float _Max)
    {
        return Random.Range(_Min, _Max);
    }


    /// <summary>
    /// Places the marker a random gap past _LastTransform rather than the last child. It uses
    /// _LastTransform without a null check, so some piece must have been recorded first.
    /// </summary>
    public void InstantiateLevelComplete()
    {
        float Dis = CalculateRandom(_LC_MinDistanceRange,_LC_MaxDistanceRange);
        Debug.Log("Dis ="+ Dis);
        
        // For example, last x 30, scale 4 and gap 5 give x 39.
        var _newPosition = new Vector3(_LastTransform.position.x
                                       + _LastTransform.localScale.x + Dis, 
            _PlatFormParent.GetChild(0).transform.position.y,
            _PlatFormParent.GetChild(0).transform.position.z);

        Instantiate(_LevelCompletePrefab, _newPosition, Quaternion.identity, _PlatFormParent);
    }

    /// <summary>
    /// Places a platform like the simple spawner, then an enemy at its far end. The enemy goes
    /// under _EnemyParent, so later platforms still follow this platform, not the enemy.
    /// </summary>
    public void InstantitateEnemyPlatForm()
    {
        float Dis = CalculateRandom(_DisMinRange, _DisMaxRange);
        float width = CalculateRandom(_WidthMinimumRange, _WidthMaximumRange);
        
        var _newPosition = new Vector3(_PlatFormParent.GetChild(_PlatFormParent.GetChildCount()-1)
                                           .transform.position.x + _PlatFormParent.GetChild(_PlatFormParent.GetChildCount()-1)
                                               .transform.localScale.x + Dis,
            _PlatFormParent.GetChild(0).transform.position.y,
            _PlatFormParent.GetChild(0).transform.position.z);
        
        GameObject _NewPlatform = Instantiate(_PlatFormPrefab, 
            _newPosition, Quaternion.identity, _PlatFormParent);
        _NewPlatform.transform.localScale = new Vector3(width, _NewPlatform.transform.localScale.y, 
            _NewPlatform.transform.localScale.z);
        
        GameObject _Effect = Instantiate(_EffectPrefab);
        _Effect.transform.GetChild(0).localScale = new Vector3(width / 4, 1, 1);
        _Effect.transform.parent = _NewPlatform.transform.GetChild(0).transform;
        _Effect.transform.localPosition = new Vector3(-0.5f, 0.5f, 0f);
        _Effect.transform.GetChild(2).transform.localPosition = new Vector3(width / 4 * 4, 
            _Effect.transform.GetChild(2).transform.localPosition.y, _Effect.transform.GetChild(2).transform.localPosition.z);
        
        // The enemy sits at world y 0 and z 0, not at the platforms' y and z.
        GameObject _Enemy = Instantiate(_EnemyPrefab, new Vector3(_NewPlatform.transform.position.x + _NewPlatform.transform.localScale.x,
        0, 0), Quaternion.identity, _EnemyParent);
        // X scale is set to this call's gap Dis. Y and z are taken from the prefab, not the
        // instance.
        _Enemy.transform.localScale = new Vector3(Dis, _EnemyPrefab.transform.localScale.y, 
            _EnemyPrefab.transform.localScale.z);
       _LastTransform = _Enemy.transform;

    }

    /// <summary>
    /// Places a platform flush against the last child, with no gap, and fills it with a left and a
    /// right lane of tiles. Each tile is randomly an "Enemy" tile or one with an effect.
    /// </summary>
    public void InstantiateTilePlatForm()
    {
        // The integer draw excludes _WidthMainMaxRange, and the result is stored as a float.
        float width = CalculateIntegerRandom(_WidthMainMinRange, _WidthMainMaxRange);
        
        var _newPosition = new Vector3( _PlatFormParent.GetChild(_PlatFormParent.GetChildCount() - 1)
                                            .transform.position.x + _PlatFormParent
                                                .GetChild(_PlatFormParent.GetChildCount() - 1)
                                                .transform.localScale.x,
            _PlatFormParent.GetChild(0).transform.position.y,
            _PlatFormParent.GetChild(0).transform.position.z);
        
        GameObject _NewPlatform = Instantiate(_TilesPlatFormPrefab, 
            _newPosition, Quaternion.identity, _PlatFormParent);
        
        _NewPlatform.transform.localScale = new Vector3(width, _NewPlatform.transform.localScale.y, 
            _NewPlatform.transform.localScale.z);
        
        _LastTransform = _NewPlatform.transform;
        
        Debug.Log("scale value =" + width);

        // Value > 1 means the width exceeds 6 units, and only then is each lane split in two.
        float value = width / 6;
        int tileType = 0;
        
        if (value > 1)
        {
            // One split point is shared by both segments of a lane, and the left and right lanes
            // each draw their own. It is drawn in world units and kept as a fraction of the
            // platform, since the segments' local x is.
            float randomWidth = CalculateRandom(_WidthTileMinRange, _WidthTileMaxRange) / width;
            // Segments use local x as a fraction of the platform. Width 12 with a draw of 6.5
            // gives 0.542: the first segment is scaled to 0.542, and the second starts at 0.542
            // with scale 0.458.
            GameObject _LeftPlatformTile = null;
            for (int i = 0; i < 2; i++)
            {
                // Integer Random.Range excludes the max, so tileType is 0 or 1, and _Materials
                // needs at least two entries.
                tileType = CalculateIntegerRandom(0, 2);
               
                if (i == 0)
                {
                    _LeftPlatformTile = Instantiate(_LeftTilePrefab,_NewPlatform.transform);
                    _LeftPlatformTile.transform.localScale = new Vector3(randomWidth, _LeftPlatformTile.transform.localScale.y,
                        _LeftPlatformTile.transform.localScale.z);
                }
                else
                {
                    _LeftPlatformTile = Instantiate(_LeftTilePrefab,_NewPlatform.transform);
                    _LeftPlatformTile.transform.localPosition = new Vector3(randomWidth, 0f, 0f);
                    _LeftPlatformTile.transform.localScale = new Vector3(1f- randomWidth, _LeftPlatformTile.transform.localScale.y, 
                        _LeftPlatformTile.transform.localScale.z);
                }
                // The material goes on the tile's first child, which is also the piece that gets
                // named or receives the effect.
                _LeftPlatformTile.transform.GetChild(0).transform.GetComponent<MeshRenderer>().material = _Materials[tileType];

                if (tileType == 0)
                {
                    // Type 0 gets material 0 and is marked by renaming the child; it gets no
                    // effect.
                    _LeftPlatformTile.transform.GetChild(0).gameObject.name = "Enemy";
                }
                else
                {
                    TileEffectHandler(_LeftPlatformTile,_NewPlatform);
                }
            }
            
            
            // The right lane draws its own split, so the two lanes usually split at different
            // points.
            randomWidth = CalculateRandom(_WidthTileMinRange, _WidthTileMaxRange) / width;
            GameObject _RightPlatformTile = null;
            
            for (int i = 0; i < 2; i++)
            {
                tileType = CalculateIntegerRandom(0, 2);
                if (i == 0)
                {
                    _RightPlatformTile = Instantiate(_RightTilePrefab, _NewPlatform.transform);
                    _RightPlatformTile.transform.localScale = new Vector3(randomWidth, _RightPlatformTile.transform.localScale.y,
                        _RightPlatformTile.transform.localScale.z);
                }
                else
                {
                    _RightPlatformTile = Instantiate(_RightTilePrefab, _NewPlatform.transform);
                    _RightPlatformTile.transform.localPosition = new Vector3(randomWidth, 0f, 0f);
                    _RightPlatformTile.transform.localScale = new Vector3(1 - randomWidth
                    , _RightPlatformTile.transform.localScale.y, _RightPlatformTile.transform.localScale.z);
                }
                _RightPlatformTile.transform.GetChild(0).transform.GetComponent<MeshRenderer>().material = _Materials[tileType];

                if (tileType == 0)
                {
                    _RightPlatformTile.transform.GetChild(0).gameObject.name = "Enemy";
                }
                else
                {
                    TileEffectHandler(_RightPlatformTile,_NewPlatform);
                }
            }
        }
        else
        {

            // Narrow platform: one whole tile per lane at the prefab's own scale, each with its
            // own random type.
            tileType = CalculateIntegerRandom(0,2);
            GameObject _LeftPlatformTile = Instantiate(_LeftTilePrefab,_NewPlatform.transform);
            _LeftPlatformTile.transform.GetChild(0).transform.GetComponent<MeshRenderer>().material = _Materials[tileType];
            if (tileType == 0)
            {
                _LeftPlatformTile.transform.GetChild(0).gameObject.name = "Enemy";
            }
            else
            {
                TileEffectHandler(_LeftPlatformTile,_NewPlatform);
            }
          

            tileType = CalculateIntegerRandom(0, 2);
            GameObject _RightPlatformTile =Instantiate(_RightTilePrefab,_NewPlatform.transform); 
            _RightPlatformTile.transform.GetChild(0).transform.GetComponent<MeshRenderer>().material = _Materials[tileType];
            if (tileType == 0)
            {
                _RightPlatformTile.transform.GetChild(0).gameObject.name = "Enemy";
            }
            else
            {
                TileEffectHandler(_RightPlatformTile,_NewPlatform);
            }
            

        }
    }

    /// <summary>
    /// Max is excluded. If Min equals Max, Min is returned.
    /// </summary>
    private int CalculateIntegerRandom(int Min, int Max)
    {
        return Random.Range(Min, Max);
    }

    /// <summary>
    /// Sizes the effect to the tile's x scale while it is parented to the platform, then reparents
    /// it to the tile's first child. Reparenting keeps the world scale, so the effect spans the
    /// tile in platform terms. The local position is then set to 0.5 up.
    /// </summary>
    void TileEffectHandler(GameObject _Tile, GameObject _NewPlatform)
    {
        GameObject _TileEffect = Instantiate(_EffectTilePrefab);
        _TileEffect.transform.parent = _NewPlatform.transform;
        _TileEffect.transform.localScale = new Vector3(_Tile.transform.localScale.x, _TileEffect.transform.localScale.y, 
            _TileEffect.transform.localScale.z);
        _TileEffect.transform.parent = _Tile.transform.GetChild(0).transform;
        _TileEffect.transform.localPosition = new Vector3(0f, .5f, 0f);
        
    }
}
