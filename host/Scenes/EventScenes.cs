// Host: the random event scenes, loaded additively over the Game scene.
using System;
using UnityEngine;
using UnityEngine.Events;
using static SceneBuilder;

/// <summary>
/// Builders for the random event scenes. Each one creates a scene's objects under a root named
/// after the scene and leaves the scene hidden.
/// </summary>
public static class EventScenes
{
    public static void FlowInversionEvent()
    {
        var root = Root("FlowInversionEvent");
        var flowInversion = Build<FlowInversionEvent>(root);
        flowInversion.text.key = "FlowInversionEvent.Text";
        // The done button is a label object turned into a button that calls the event's
        // OnDoneClick.
        ButtonOf(Label(flowInversion.transform, "Event.Done", "doneButton"), flowInversion.OnDoneClick);
        Hidden(flowInversion.canvasGroup);
    }

    public static void AnchorEvent()
    {
        // There is no hasDoneStep here, so the sequence has two steps. The done button, if
        // AnchorEvent has an OnDoneClick, goes on steps[1].
        Steps<AnchorEvent, AnchorEvent1, AnchorEvent2>().text.key = "AnchorEvent.Text";
    }

    public static void BombEvent()
    {
        // With hasDoneStep the sequence gets three steps: BombEvent1, BombEvent2 and a plain Step.
        // The first two get labels keyed BombEvent.Step1 and BombEvent.Step2, and the done button
        // sits on the third.
        Steps<BombEvent, BombEvent1, BombEvent2>(hasDoneStep: true).text.key = "BombEvent.Text";
    }

    public static void HookEvent()
    {
        var hook = Steps<HookEvent, HookEvent1, HookEvent2>(hasDoneStep: true);
        // steps[1] is the HookEvent2 that Steps added, so the cast holds. Its marker and character
        // start hidden, and the character also starts at zero scale.
        var step = (HookEvent2)hook.steps[1];
        step.text.key = "HookEvent.Text";
        step.marker.SetActive(false);
        step.character.gameObject.SetActive(false);
        step.character.localScale = Vector3.zero;
    }

    public static void SharkEvent()
    {
        Steps<SharkEvent, SharkEvent1, SharkEvent2>(hasDoneStep: true);
    }

    public static void TreasureEvent()
    {
        var treasure = Steps<TreasureEvent, TreasureEvent1, TreasureEvent2>(hasDoneStep: true);
        var step = (TreasureEvent2)treasure.steps[1];
        step.text.key = "TreasureEvent.Text";
        // The chest and the character start at zero scale, so they stay invisible until something
        // scales them up.
        step.treasureChest.localScale = Vector3.zero;
        step.character.transform.localScale = Vector3.zero;
    }

    // A scene told in steps (next and back on GameManager's buttons); an event's last step has the done button. An event whose
    // second step is a middle step (it hides the next button when left forwards) ends in a plain third step holding it.
    public static T Steps<T, T1, T2>(string name = null, bool hasDoneStep = false) where T : StepSequence where T1 : Step where T2 : Step
    {
        // SharkPlacement and TutorialSelection pass a name because their T is the plain
        // StepSequence. Its type name would otherwise become the root name and the label key
        // prefix.
        name = name ?? typeof(T).Name;
        var root = Root(name);
        var sequence = Add<T>(root);
        sequence.steps = new Step[] { Add<T1>(sequence.transform, "steps[0]"), Add<T2>(sequence.transform, "steps[1]") };
        if (hasDoneStep)
            sequence.steps = new[] { sequence.steps[0], sequence.steps[1], Add<Step>(sequence.transform, "steps[2]") };
        Fill(sequence);
        for (int i = 0; i < sequence.steps.Length; i++)
        {
            Fill(sequence.steps[i]);
            // Only the first two steps get an info label, keyed <name>.Step1 and <name>.Step2. The
            // appended done step gets none.
            if (i < 2)
                Label(sequence.steps[i].transform, name + ".Step" + (i + 1), "info");
            Hidden(sequence.steps[i].canvasGroup);
        }
        // This overload binds an instance method by name, case-sensitively. Because
        // throwOnBindFailure is false, it returns null instead of throwing when the sequence's
        // type has no matching OnDoneClick, and then no done button is made.
        var done = (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), sequence, "OnDoneClick", false, false);
        if (done != null)
            ButtonOf(Label(sequence.steps[sequence.steps.Length - 1].transform, "Event.Done", "doneButton"), done);
        Hidden(sequence.canvasGroup);
        return sequence;
    }

    public static void SeahorseEvent()
    {
        var root = Root("SeahorseEvent");
        var seahorseEvent = Add<SeahorseEvent>(root);
        seahorseEvent.score = 3;
        seahorseEvent.speed = 25f;
        seahorseEvent.tutorialTextLocalizationKey = "SeahorseEvent.Tutorial";
        seahorseEvent.seahorseContainer = NewObject("seahorseContainer", seahorseEvent.transform);
        var seahorse = Add<Seahorse>(seahorseEvent.seahorseContainer, "seahorse");
        seahorse.images = new CharacterVariantSprite[2];
        Fill(seahorse);
        Size(seahorse, 160f, 160f);
        // The seahorse's own score display starts both inactive and at zero scale.
        seahorse.score.localScale = Vector3.zero;
        seahorse.score.gameObject.SetActive(false);
        seahorseEvent.seahorse = seahorse;
        Fill(seahorseEvent);
        seahorseEvent.text.key = "SeahorseEvent.Text";
        // The text is moved under the info panel, which also receives the done button below. Only
        // info is hidden; the seahorse itself becomes a button that calls Catch.
        Parent(seahorseEvent.info.transform, seahorseEvent.text);
        ButtonOf(seahorse, seahorseEvent.Catch);
        ButtonOf(Label(seahorseEvent.info.transform, "Event.Done", "doneButton"), seahorseEvent.OnDoneClick);
        Hidden(seahorseEvent.info);
    }
}
