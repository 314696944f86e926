/*
 * Fetches one 64x64 terrain quadrant from the bucket. The file name is the SHA-1 hash of
 * GameInfo.SecretTerrain followed by the quadrant coordinates. The downloaded bytes are
 * decompressed, read as ASCII and parsed into an S3Quadrant at the quadrant's world origin. State
 * only moves from Ready to Executing to Successful or Failed, so each instance runs once.
 */
using System.Text;
using UnityEngine;
using System.Collections;

public class S3QuadrantRequest
{
	public const int SIZE = 64;
	
	private MonoBehaviour _owner;
	private int _qx;
	private int _qy;
	private S3Quadrant _s3Quadrant;
	private RequestState _state;
	
	public S3QuadrantRequest(MonoBehaviour owner, int qx, int qy) {
		_owner = owner;
		_qx = qx;
		_qy = qy;
		_s3Quadrant = null;
		_state = RequestState.Ready;
	}
	
	public IEnumerator Execute() {
		_state = RequestState.Executing;
		
		// Quadrant (3,-1) appends "3" + "-" + "-1", i.e. "3--1".
		string shaKey = GameInfo.SecretTerrain + _qx + "-" + _qy;
		string hash = SHA1Hash.HashAsASCII(shaKey);
		string filename = "map/" + hash + ".lzf";
		
		var download = new S3Download(GameInfo.S3Bucket, filename);
		
		yield return _owner.StartCoroutine(download.Execute());
		
		var response = download.GetResult();
		
		// Each failed step sets Failed and raises a RequestFailed desync with the download's error
		// text.
		if (response == null) {
			DeclareFailure(download.GetError());
			yield break;
		}
		
		var decompressedBytes = Compressor.Decompress(response);
		
		if (decompressedBytes == null) {
			DeclareFailure(download.GetError());
			yield break;
		}

		string originalString = Encoding.ASCII.GetString(decompressedBytes);

		if (string.IsNullOrEmpty(originalString)) {
			DeclareFailure(download.GetError());
			yield break;
		}
		
		// World origin is the quadrant index times 64, so (3,-1) starts at (192,-64).
		_s3Quadrant = S3Quadrant.FromMatrix(originalString, _qx * SIZE, _qy * SIZE, SIZE, SIZE);
		_state = RequestState.Successful;
	}
	
	public S3Quadrant GetResult() {
		return _s3Quadrant;
	}
	
	public bool IsComplete() {
		return (_state == RequestState.Successful || _state == RequestState.Failed);
	}

	public bool WasSuccessful()
	{
		return (_state == RequestState.Successful);
	}

	private void DeclareFailure(string error) {
		_state = RequestState.Failed;
		CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.RequestFailed, error, GameRequests.S3QuadrantRequest));
	}
}
