/*
 * Checks that numbered triggers are activated in order from 1 to target, pulsing rightIndicator on
 * each correct step and wrongIndicator otherwise. Reaching target stores the solved flag and
 * raises PuzzleCompletedEvent; after that, activations are ignored.
 */
using UnityEngine;

public class PuzzleOrderingChecker : MonoBehaviour {

	public delegate void PuzzleCompleted();
	public PuzzleCompleted PuzzleCompletedEvent;

	public int target;

	public PuzzleProgressIndicator rightIndicator;
	public PuzzleProgressIndicator wrongIndicator;

	private int  count;
	private bool solved;

	void Start () {
		count = 0;
		solved = SingletonMonoBehaviour<GameProgressManager>.Instance.progress.isPuzzleSolved;
	}

	public void ActivatedOrderingNumber (int triggerNumber){
		if(solved){
			return;
		}
		
		// Trigger 1 always restarts the count, and a wrong number leaves it unchanged. Example: at
		// count 2, trigger 3 advances to 3, while trigger 5 only pulses wrong.
		if(triggerNumber == 1){
			rightIndicator.Pulse();
			count    = 1;
		}
		else if(triggerNumber == count + 1){
			rightIndicator.Pulse();
			count++;
		    if(triggerNumber == target){
				solved = true;
				StorePuzzleCompletion();
				BroadcastPuzzleCompletedEvent();
			}
		}
		else{
			wrongIndicator.Pulse();
		}
	}

	private void StorePuzzleCompletion (){
		SingletonMonoBehaviour<GameProgressManager>.Instance.progress.isPuzzleSolved = true;
	}

	private void BroadcastPuzzleCompletedEvent (){
		if(PuzzleCompletedEvent == null){
			return;
		}
		
		PuzzleCompletedEvent();
	}
}
