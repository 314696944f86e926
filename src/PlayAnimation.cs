/*
 * Keyboard-driven preview of hit and miss animations, particle effects and loot models. Each
 * frame, Update checks keys: Q and W start emitters 0 and 1, digits 1 to 5 show one loot
 * container, A, S and D play the three clips, and X resets. _multipleTargets chooses between
 * acting on every entry of _animationTarget or only the first. _emitAndAnimate adds emitter 0 to
 * the A and S actions.
 */
using UnityEngine;

public class PlayAnimation : MonoBehaviour {

    /// <summary>
    /// Objects with legacy Animation components; index 0 is the only target when _multipleTargets
    /// is false.
    /// </summary>
    public GameObject[] _animationTarget;
    public bool _multipleTargets;
    public bool _emitAndAnimate;

    public GameObject[] _LootContainers;

    /// <summary>
    /// Looping clip used by A and X; _animationName2 is played by S and _animationName3 by D.
    /// </summary>
    public string _animationName;
    public string _animationName2;
    public string _animationName3;


    public ParticleSystem[] _emitters;

    void Update() {



        if (Input.GetKeyDown(KeyCode.Q))
        {
            _emitters[0].Play();
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            _emitters[1].Play();
        }


        // 1 Arrow
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            // Exactly one index is switched on: container 0 is activated and every other container
            // is deactivated.
            for (int i = 0; i < _LootContainers.Length; i++)
            {
                if (i == 0)
                {
                    _LootContainers[0].active = true;
                }
                else
                {
                    _LootContainers[i].active = false;
                }
            }
        }

        // 2 Disc
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            for (int i = 0; i < _LootContainers.Length; i++)
            {
                if (i == 1)
                {
                    _LootContainers[1].active = true;
                }
                else
                {
                    _LootContainers[i].active = false;
                }
            }
        }

        // 3 Dice
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            for (int i = 0; i < _LootContainers.Length; i++)
            {
                if (i == 2)
                {
                    _LootContainers[2].active = true;
                }
                else
                {
                    _LootContainers[i].active = false;
                }
            }
        }

        // 4 Dollar
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            for (int i = 0; i < _LootContainers.Length; i++)
            {
                if (i == 3)
                {
                    _LootContainers[3].active = true;
                }
                else
                {
                    _LootContainers[i].active = false;
                }
            }
        }

        // 5 Fire
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            // With fewer than five containers, index 4 is never reached, so this key hides them
            // all; for example, with 3 containers none stays shown.
            for (int i = 0; i < _LootContainers.Length; i++)
            {
                if (i == 4)
                {
                    _LootContainers[4].active = true;
                }
                else
                {
                    _LootContainers[i].active = false;
                }
            }


        }





        // try and hit unit
        if (Input.GetKeyDown(KeyCode.A))
        {
            // Emitter 0 starts before the animation here, but after it in the S branch.
            if (_emitAndAnimate)
            {
                _emitters[0].Play();
            }

            if (_multipleTargets)
            {
                for (int i = 0; i < _animationTarget.Length; i++)
                {
                    // The wrap mode is set on the named state before Play, so the clip repeats.
                    _animationTarget[i].animation[_animationName].wrapMode = WrapMode.Loop;
                    _animationTarget[i].animation.Play(_animationName);
                }
            }
            else
            {
                _animationTarget[0].animation[_animationName].wrapMode = WrapMode.Loop;
                _animationTarget[0].animation.Play(_animationName);
            }

        }

        // attack and miss target
        if (Input.GetKeyDown(KeyCode.S))
        {
            if (_multipleTargets) {
                for (int i = 0; i < _animationTarget.Length; i++)
                {
                    // The wrap mode is changed on the _animationName state, while the clip started
                    // here is _animationName2.
                    _animationTarget[i].animation[_animationName].wrapMode = WrapMode.Once;
                    _animationTarget[i].animation.Play(_animationName2);
                }

            } else {
                _animationTarget[0].animation[_animationName].wrapMode = WrapMode.Once;
                _animationTarget[0].animation.Play(_animationName2);
            }

            if (_emitAndAnimate)
            {
                _emitters[0].Play();
            }
        }

        // damage target
        if (Input.GetKeyDown(KeyCode.D))
        {
            if (_multipleTargets)
            {
                for (int i = 0; i < _animationTarget.Length; i++)
                {
                    _animationTarget[i].animation[_animationName].wrapMode = WrapMode.Once;
                    _animationTarget[i].animation.Play(_animationName3);
                }
            }
            else
            {
                _animationTarget[0].animation[_animationName].wrapMode = WrapMode.Once;
                _animationTarget[0].animation.Play(_animationName3);
            }

        }


        // reset
        if (Input.GetKeyDown(KeyCode.X))
        {
            // Reset stops every emitter and restores the looping clip on all targets, whatever
            // _multipleTargets is set to.
            for (int e = 0; e < _emitters.Length; e++)
            {
                _emitters[e].Stop();
            }

            for (int i = 0; i < _animationTarget.Length; i++)
            {

                _animationTarget[i].animation[_animationName].wrapMode = WrapMode.Loop;
                _animationTarget[i].animation.Play(_animationName);
            }
        }
    }
}
