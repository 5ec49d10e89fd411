// The start: the host builds the AR page as its scene would, taps two characters and then empty
// space, and prints what each character did.
using System.Collections.Generic;
using UnityEngine;

Engine.Reset();
var characters = new List<AREntity>();
Camera cam = null;

AREntity Character(string name, string type, float x, params CharacterAction[] actions)
{
    var go = new GameObject(name);
    go.transform.position = new Vector3(x, 0, 0);
    go.AddComponent<BoxCollider>();
    var entity = go.AddComponent<AREntity>();
    Engine.Set(entity, "animator", go.AddComponent<Animator>());
    Engine.Set(entity, "audioSource", go.AddComponent<AudioSource>());
    Engine.Set(entity, "character", type);
    Engine.Set(entity, "actions", actions);
    var sounds = new List<ActionAudioMap>();
    foreach (var action in new[] { CharacterAction.PlayInstrument, CharacterAction.Attack, CharacterAction.Dance,
                                   CharacterAction.Afraid, CharacterAction.Laugh })
        sounds.Add(new ActionAudioMap { action = action, clip = AudioClip.Create($"{name}-{action}", 44100 * 2, 1, 44100, false) });
    Engine.Set(entity, "actionAudioList", sounds);
    var effect = new GameObject(name + " effect");
    effect.transform.SetParent(go.transform);
    effect.AddComponent<Animator>();
    effect.SetActive(false);
    Engine.Set(entity, "effect", effect);
    characters.Add(entity);
    return entity;
}

Engine.Load(() =>
{
    new GameObject("AR interactions").AddComponent<ARInteractionManager>();
    var camera = new GameObject("AR camera") { tag = "MainCamera" };
    camera.transform.position = new Vector3(0, 0, -10);
    cam = camera.AddComponent<Camera>();
    Character("Boy", "Boy", -2.5f, CharacterAction.Idle, CharacterAction.PlayInstrument);
    Character("Panda", "Animal", 0, CharacterAction.Idle, CharacterAction.Eat);
    Character("Monster", "Antagonist", 2.5f, CharacterAction.Idle, CharacterAction.Attack);
});
Engine.Frame();

void TapAndReport(string what, Vector3 screenPosition)
{
    System.Console.WriteLine($"\n== Tap on {what}");
    Engine.Tap(screenPosition);
    Engine.Run(1f);
    foreach (var c in characters)
    {
        var source = c.GetComponent<AudioSource>();
        string sound = source.isPlaying ? source.clip.name : "silent";
        System.Console.WriteLine($"   {c.name,-8} animator state: {c.GetComponent<Animator>().CurrentState,-10} sound: {sound}");
    }
}

TapAndReport("the boy", cam.WorldToScreenPoint(characters[0].transform.position));
TapAndReport("the monster", cam.WorldToScreenPoint(characters[2].transform.position));
TapAndReport("empty space", new Vector3(960, 1000, 0));
