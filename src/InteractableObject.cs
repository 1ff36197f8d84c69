using game;
using UnityEngine;

namespace Interactable
{
    /// <summary>
    /// A level object that the player clicks: each click pays its state's price, brings the
    /// heroes it needs, gives its income and moves on to the next state. Its check mark shows
    /// while the current state can be paid.
    /// </summary>
    public class InteractableObject : StateController
    {
        public string Name;
        public Point PlacePos;
        public int DangerWeight;

        private SpriteRenderer marker;

        public void OnLevelStart()
        {
            // Each level start begins again at the first state.
            stateIndex = 0;
            if (PlacePos)
                PlacePos.objects.Add(this);
            // A copy of the check mark prefab is made under this object; the prefab needs a
            // SpriteRenderer.
            marker = Instantiate(CLevelController.Instance.defaultCheckMark, transform).GetComponent<SpriteRenderer>();
            // Another call adds another marker and another listener.
            CLevelController.Instance.OnResourceCountChange.AddListener(UpdateMarker);
            UpdateMarker();
        }

        private void UpdateMarker()
        {
            // With no state left, the marker stays hidden.
            marker.enabled = CurrentState != null && CLevelController.Instance.EnoughResources(CurrentState.Price);
        }

        public void HandleInteraction()
        {
            var state = CurrentState;
            var level = CLevelController.Instance;
            if (state == null)
                return;
            // On a failed payment the state stays and no income is given.
            if (!level.PayPrice(state.Price))
            {
                level.EnoughResources(state.Price, true);
                return;
            }
            foreach (var worker in state.RequiredWorkers)
            {
                var hero = CUnitController.GetHero(worker.workerType);
                // A hero type with no hero is skipped; the rest still move.
                if (!hero)
                    continue;
                hero.transform.position = transform.position;
                hero.GetComponent<Animator>().SetBool(worker.Animation, true);
            }
            var income = level.UseAllIncomeResourcesBonus(state.Incom.Resources);
            level.AddResource(income, transform.position);
            level.AddHiddenResources(income);
            // Advanced before the marker update, so the marker shows whether the next state can be
            // paid.
            stateIndex++;
            UpdateMarker();
            level.OnObjectStageChange(this);
        }

        public void StartAlarm()
        {
            Instantiate(CLevelController.Instance.defaultHeroExclamation, transform);
        }

        void OnMouseDown()
        {
            // Clicks are ignored while a UI panel is shown.
            if (!CLevelController.Instance.IsUIPanelVisible())
                HandleInteraction();
        }
    }
}
