/*
 * Simulates a hanging rope as 15 points with Verlet integration and draws them with the
 * LineRenderer. Start lays the points straight down from the anchor, 0.5 apart. Each FixedUpdate
 * pins the first point to the anchor and advances the others by their last displacement plus
 * gravity. It then runs 20 passes pulling neighbours back to the section length. Each Update draws
 * the points and moves the hanging object to the last one, facing the second to last.
 */
using System.Collections.Generic;
using UnityEngine;

public class RopeControllerRealisticNoSpring : MonoBehaviour
{
    public struct RopeSection
    {

        public Vector3 pos;
        public Vector3 oldPos;


        public RopeSection(Vector3 pos)
        {

            // Equal positions mean the section starts with zero velocity.
            this.pos = this.oldPos = pos;

        }

        public static readonly RopeSection zero = new RopeSection(Vector3.zero);
    }


    List<RopeSection> allRopeSections = new List<RopeSection>();
    public Transform whatTheRopeIsConnectedTo;
    public Transform whatIsHangingFromTheRope;


    float ropeSectionLength = 0.5f;
    LineRenderer lineRenderer;



    private void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();

        //initialize the rope
        Vector3 ropeStartPoint = whatTheRopeIsConnectedTo.position;

        // 15 points give 14 sections, 7 units of rope.
        for (int i = 0; i < 15; i++)
        {
            allRopeSections.Add(new RopeSection(ropeStartPoint));
            ropeStartPoint.y -= ropeSectionLength;
        }
    }



    private void Update()
    {
        DisplayRope();

        // Needs at least two points for the LookAt below.
        whatIsHangingFromTheRope.position = allRopeSections[allRopeSections.Count - 1].pos;

        whatIsHangingFromTheRope.LookAt(allRopeSections[allRopeSections.Count - 2].pos);
    }

    private void FixedUpdate()
    {
        UpdateRopeSimulation();
    }

    private void UpdateRopeSimulation()
    {
        Vector3 forceGravity = new Vector3(0f, -9.81f, 0f);

        float deltaTime = Time.fixedDeltaTime;


        //update the top position
        RopeSection firstSection = allRopeSections[0];
        firstSection.pos = whatTheRopeIsConnectedTo.position;
        allRopeSections[0] = firstSection;


        //section by section, update the local points of the rope
        for (int i = 1; i < allRopeSections.Count; i++)
        {
            RopeSection currentSection = allRopeSections[i];

            // Velocity is implied by the last two positions; none is stored.
            Vector3 velocity = currentSection.pos - currentSection.oldPos;

            currentSection.oldPos = currentSection.pos;
            currentSection.pos += velocity;
            // Adds gravity times the step to position; at a 0.02 step that is 0.1962 down, carried
            // into later steps as velocity.
            currentSection.pos += forceGravity * deltaTime;

            // RopeSection is a struct, so the modified copy must be written back to the list.
            allRopeSections[i] = currentSection;
        }

        // More passes pull the sections closer to the set length each step.
        for (int i = 0; i < 20; i++)
        {
            ImplementMaximumStretch();
        }
    }

    private void ImplementMaximumStretch()
    {
        for (int i = 0; i < allRopeSections.Count - 1; i++)
        {
            RopeSection topStretchSection = allRopeSections[i];
            RopeSection bottomStretchSection = allRopeSections[i + 1];

            //calculate stretch direction
            float stretch = (topStretchSection.pos - bottomStretchSection.pos).magnitude;
            // Example: points 0.7 apart give an amount of 0.2. Each inner pair moves 0.1 toward
            // the other, ending 0.5 apart.
            float stretchingAmount = Mathf.Abs(stretch - ropeSectionLength);

            Vector3 stretchingDirection = Vector3.zero;

            // At exactly the set length the direction stays zero and nothing moves.
            if (stretch > ropeSectionLength)
            {
                stretchingDirection = (topStretchSection.pos - bottomStretchSection.pos).normalized;
            }
            else if (stretch < ropeSectionLength)
            {
                stretchingDirection = (bottomStretchSection.pos - topStretchSection.pos).normalized;
            }

            Vector3 stretchingAmountVector = stretchingDirection * stretchingAmount;


            //apply stretch forces

            if (i != 0)
            {
                bottomStretchSection.pos += stretchingAmountVector * 0.5f;
                allRopeSections[i + 1] = bottomStretchSection;

                topStretchSection.pos -= stretchingAmountVector * 0.5f;
                allRopeSections[i] = topStretchSection;
            }
            else
            {
                bottomStretchSection.pos += stretchingAmountVector;
                allRopeSections[i + 1] = bottomStretchSection;
            }
        }
    }

    private void DisplayRope()
    {
        float ropeWidth = 0.2f;
        lineRenderer.startWidth = ropeWidth;
        lineRenderer.endWidth = ropeWidth;

        // A fresh array is built each frame from the current points.
        Vector3[] ropePositions = new Vector3[allRopeSections.Count];
        for (int i = 0; i < allRopeSections.Count; i++)
        {
            ropePositions[i] = allRopeSections[i].pos;
        }

        lineRenderer.positionCount = ropePositions.Length;
        lineRenderer.SetPositions(ropePositions);
    }
}
