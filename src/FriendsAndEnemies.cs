/*
 * Gathers the rectangular extents of heroes and enemies around a target position and merges them
 * into one overall box. The constructor seeds every box at the target point and opens an X window
 * of radiusMax on each side of it. AddHero and AddEnemy then widen the hero and enemy boxes, and
 * each enemy narrows that X window from its side. Consolidate must run after all adds and before
 * the all* fields are read.
 */
using UnityEngine;

internal class FriendsAndEnemies
    {
        public float teamSpeed;
        public float allMinX;
        public float allMaxX;
        public float allMinY;
        public float allMaxY;
        public float heroMinX;
        public float heroMaxX;
        public float heroMinY;
        public float heroMaxY;
        public float enemyMinX;
        public float enemyMaxX;
        public float enemyMinY;
        public float enemyMaxY;
        public float closerMinX;
        public float closerMaxX;
        private CameraProperties _currentProperties;
        private bool _heroSetted;
        private bool _enemySetted;
        public bool ignoreEnemies;

        /// <summary>
        /// If no hero or enemy is added, that box stays at the target point, and Consolidate still
        /// merges it.
        /// </summary>
        public FriendsAndEnemies(Vector3 targetPosition, CameraProperties currentProperties)
        {
            ignoreEnemies = false;
            _currentProperties = currentProperties;

            heroMinX = targetPosition.x;
            heroMaxX = targetPosition.x;
            heroMinY = targetPosition.y;
            heroMaxY = targetPosition.y;

            enemyMinX = targetPosition.x;
            enemyMaxX = targetPosition.x;
            enemyMinY = targetPosition.y;
            enemyMaxY = targetPosition.y;

            // The X window starts as target.x ± radiusMax and is only ever narrowed by AddEnemy.
            closerMinX = targetPosition.x - _currentProperties.radiusMax;
            closerMaxX = targetPosition.x + _currentProperties.radiusMax;

            allMinX = targetPosition.x;
            allMaxX = targetPosition.x;
            allMinY = targetPosition.y;
            allMaxY = targetPosition.y;
        }

        public void AddHero(Hero hero, Bounds bounds)
        {
            // The first hero replaces the seeded point instead of merging with it, so the target
            // point itself is not forced into the hero box.
            if (_heroSetted)
            {
                heroMinX = Mathf.Min(heroMinX, bounds.min.x);
                heroMaxX = Mathf.Max(heroMaxX, bounds.max.x);
                heroMinY = Mathf.Min(heroMinY, bounds.min.y);
                heroMaxY = Mathf.Max(heroMaxY, bounds.max.y);
            }
            else
            {
                if (hero != null && hero.team != null)
                {
                    // Only the first hero sets this, and only if it has a team. For example, a
                    // lookingDirection of -0.8 rounds to -1, which gives -MaxDistanceToTeam.
                    teamSpeed = Mathf.RoundToInt(hero.team.lookingDirection) * _currentProperties.MaxDistanceToTeam;
                }

                heroMinX = bounds.min.x;
                heroMaxX = bounds.max.x;
                heroMinY = bounds.min.y;
                heroMaxY = bounds.max.y;

                _heroSetted = true;
            }
        }

        public void AddEnemy(CharController charController, Bounds bounds, Vector3 targetPosition, Transform alternativeTransform = null)
        {
            if (_enemySetted)
            {
                enemyMinX = Mathf.Min(enemyMinX, bounds.min.x);
                enemyMaxX = Mathf.Max(enemyMaxX, bounds.max.x);
                enemyMinY = Mathf.Min(enemyMinY, bounds.min.y);
                enemyMaxY = Mathf.Max(enemyMaxY, bounds.max.y);
            }
            else
            {
                enemyMinX = bounds.min.x;
                enemyMaxX = bounds.max.x;
                enemyMinY = bounds.min.y;
                enemyMaxY = bounds.max.y;

                _enemySetted = true;
            }

            // Either charController or alternativeTransform must be non-null, or reading the
            // position fails.
            Transform transform = charController != null ? charController.transform : alternativeTransform;
            // For example, with target x 0 and radiusMax 10, an enemy at x -3 whose bounds start
            // at -4 makes closerMinX max(-10, -4) = -4. An enemy exactly at target x narrows
            // closerMaxX instead.
            if (targetPosition.x > transform.position.x)
            {
                closerMinX = Mathf.Max(closerMinX, bounds.min.x);
            }
            else
            {
                closerMaxX = Mathf.Min(closerMaxX, bounds.max.x);
            }
        }

        public void Consolidate()
        {
            // When ignoreEnemies is set, the overall box is the hero box alone.
            if (!ignoreEnemies)
            {
                allMinX = Mathf.Min(heroMinX, enemyMinX);
                allMaxX = Mathf.Max(heroMaxX, enemyMaxX);
                allMinY = Mathf.Min(heroMinY, enemyMinY);
                allMaxY = Mathf.Max(heroMaxY, enemyMaxY);
            }
            else
            {
                allMinX = heroMinX;
                allMaxX = heroMaxX;
                allMinY = heroMinY;
                allMaxY = heroMaxY;
            }
        }
    }
