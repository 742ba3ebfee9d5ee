using UnityEngine;

/// <summary>
/// Pulses the foot indicator's sprite between two colours while enabled; PlayerController switches
/// it with the indicator.
/// </summary>
public class ColorAnimation : MonoBehaviour
{
    public Color _StartColor;
    public Color _EndColor;
    public float _Speed = 2f;
    SpriteRenderer _SpriteRenderer;
    float _Timer;

    void Start()
    {
        _SpriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        _Timer += Time.deltaTime * _Speed;
        _SpriteRenderer.color = Color.Lerp(_StartColor, _EndColor, Mathf.PingPong(_Timer, 1));
    }
}
