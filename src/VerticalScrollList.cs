using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slots act as column cursors. Element i goes to slot i % slots.Length, and that slot then moves
/// down one step.
/// </summary>
public class VerticalScrollList : VerticalRoller {
    public Transform[] slots;
    private Vector3[] initialSlotPositions;
    public float elementLength;
    public float offset;
    protected int elementCount;
    protected List<Transform> items = new List<Transform>();

    public override void Init() {
        base.Init();

        //save initial slot positions
        initialSlotPositions = new Vector3[slots.Length];
        // Saved so Clear can put the cursors back.
        for (int i = 0; i < slots.Length; i++) {
            initialSlotPositions[i] = slots[i].localPosition;
        }
    }

    public virtual void AddElement(Transform elementTF, float elementLength) {
        // Overwrites elementLength for all later spacing and length sums.
        this.elementLength = elementLength;
        AddElement(elementTF);
    }

    public virtual void AddElement(Transform elementTF) {
        //parent
        elementTF.parent = tf;

        //find slot to place it in
        Transform slot = slots[elementCount % slots.Length];

        //move into place
        Vector3 pos = slot.localPosition;
        elementTF.localPosition = pos;

        //move and save slot for next item
        slot.localPosition = ChangedPos(pos);

        items.Add(elementTF);

        //increment elementCount
        elementCount++;
    }

    protected virtual Vector3 ChangedPos(Vector3 pos) {
        // Example: elementLength 2, offset 0.5 moves the next item 2.5 lower.
        pos.y -= elementLength + offset;

        return pos;
    }

    public void FitBoundsToLength() {
        float length = GetLength();

        // start first element on screen
        if (length < Device.UIRange * 2f) {
            // The content fits within 2 * UIRange, so start equals end and the list cannot scroll.
            end = -length / 2f + elementLength / 2f + offset;
            start = end;
        } else {
            end = -Device.UIRange + elementLength / 2f + offset;
            // Example: length 30, UIRange 10 leaves a scroll range of 10.
            start = end - (length - 2f * Device.UIRange);
        }
        MoveToEnd();
    }

    public void RefreshEnd() {
        // Integer division counts whole rows. Example: 5 elements, 2 slots gives 4 / 2 = 2 rows.
        end = (elementCount - 1) / slots.Length * (elementLength + offset) + offset;
    }

    public float GetLength() {
        // Counts rows, a part-filled last row as one. Example: 4 elements, 1 slot, elementLength 2,
        // offset 0.5 gives 4 * 2.5 + 0.5 = 10.5; with 2 slots, 2 rows give 5.5.
        return (elementCount + slots.Length - 1) / slots.Length * (elementLength + offset) + offset;
    }

    public void Clear() {
        //set slot back to initial positions
        for (int i = 0; i < slots.Length; i++) {
            // Cursors are reset before the items are destroyed, so the next AddElement starts at
            // the top.
            slots[i].localPosition = initialSlotPositions[i];
        }

        //destory items
        foreach (Transform item in items) {
            Destroy(item.gameObject);
        }

        items.Clear();

        elementCount = 0;

        MoveToStart();
    }

}
