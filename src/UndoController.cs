/*
 * Keeps undo and redo stacks of Step records and reverses or reapplies them on the paint engine
 * and paint controller. Undoing a brush stroke (type 0) makes UndoRedrawSteps rebuild the texture
 * from its starting state and replay every remaining stroke in order. Redoing a stroke draws just
 * that stroke on top. Sticker transform (type 5) and shape (type 6) steps hold the other state and
 * swap it with the current one each time they move between stacks. doingWork blocks overlapping
 * requests, and a working dry lamp blocks both directions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ixbeZa;

public class UndoController : MonoBehaviour {

	public MobilePaint paintEngine;
	public NailPaintController paintController;
	public bool doingWork = false;
	/// <summary>
	/// Top of steps is the newest applied action; top of redoSteps is the most recently undone one.
	/// </summary>
	private Stack<Step> steps;
	private Stack<Step> redoSteps;

	void Awake()
	{	
		// Created in Awake so AddStep works even if called before this object's Start.
		steps = new Stack<Step>();
		redoSteps = new Stack<Step> ();
	}

	void Start () {
	
	}
	public void AddStep(Step step)
	{
		if (step != null && steps != null) {
			steps.Push (step);
			// A new action makes the undone ones unreachable, so the redo history is emptied.
			redoSteps.Clear ();
		} else {
			Debug.Log ("ERROR!");
		}
	}

	/// <summary>
	/// Called after UndoLastStep has popped the undone step, so the replay covers only what
	/// remains. Brush mode, color, pattern and brush index are saved first because the replay
	/// changes them.
	/// </summary>
	private void UndoRedrawSteps(){
		Stack<Step> currentSteps = new Stack<Step> ();
		BrushProperties saveBrushMode = paintEngine.brushMode;
		int savedColor = paintEngine.colorIndex;
		int savedPattern = paintEngine.patternIndex;
		int savedBrush = paintEngine.selectedBrush;
		// The base is a blank image for the default texture, or else a copy of the selected
		// finger's saved paintTexture.
		if (paintController.isDefaultNailTexture) {
			paintEngine.ClearImage ();
		}

		int pixelNumber = 0;
		// pixels is RGBA, four bytes per pixel in rows from y=0, so pixelNumber is 4 * (y * width
		// + x); on a 256-wide texture pixel (0,1) starts at 1024. Channels scale to bytes by
		// truncation, so 0.5 becomes 127.
		for (int y = 0; y < paintEngine.tex.height; y++) {
			for (int x = 0; x < paintEngine.tex.width; x++) {
				if (!paintController.isDefaultNailTexture) {
					Color tempColor = paintController.nailsConfiguration [paintController.sceneManager.selectedFinger].paintTexture.GetPixel (x, y);
					paintEngine.pixels [pixelNumber] = (byte)(tempColor.r * 255);
					paintEngine.pixels [pixelNumber + 1] = (byte)(tempColor.g * 255);
					paintEngine.pixels [pixelNumber + 2] = (byte)(tempColor.b * 255);
					paintEngine.pixels [pixelNumber + 3] = (byte)(tempColor.a  * 255);
				}
				// Material alpha is cleared everywhere; the mask pass below sets it again where
				// paint remains.
				paintEngine.targetMaterialTexturePixels[pixelNumber + 3] = 0;
				pixelNumber += 4;
			}
		}


		paintEngine.materialTexture.LoadRawTextureData (paintEngine.targetMaterialTexturePixels);
		paintEngine.materialTexture.Apply ();
	// Popping into currentSteps reverses the order so the oldest step replays first; pushing each
	// back restores steps to its former order.
	while (steps.Count != 0) {
			currentSteps.Push (steps.Pop ());
				}

		while (currentSteps.Count != 0) {
			Step step = currentSteps.Pop ();
			// Only type 0 draws; any other step is pushed back unchanged.
			if (step.type == 0) {
				Debug.Log ("TYPE:" + step.colorIndex);
				paintEngine.selectedBrush = step.brushIndex;
				// colorIndex -2 marks an erasing stroke and -1 keeps the current color; a
				// patternIndex other than -1 is checked last, so pattern mode wins.
				if (step.colorIndex != -1 && step.colorIndex != -2) {
					paintEngine.paintColor = paintController.palette [step.colorIndex];
					paintEngine.brushMode = BrushProperties.Default;
				}
				if (step.colorIndex == -2) {
					paintEngine. paintColor = paintEngine.clearColor;
					paintEngine.brushMode = BrushProperties.Clear;
					paintEngine.useAdditiveColors = true;
				}
				if (step.patternIndex != -1) {
					paintEngine.brushMode = BrushProperties.Pattern;
					paintController.SetPattern (step.patternIndex);
				}
				// The brush is reloaded after selectedBrush changes, then each recorded point is
				// stamped with its coordinates truncated, so (12.7, 3.2) draws at (12, 3).
				paintEngine.ReadCurrentCustomBrush ();
				for (int i = 0; i < step.drawCoordinates.Count; i++) {
					paintEngine.DrawCustomBrush2((int)step.drawCoordinates [i].x, (int)step.drawCoordinates [i].y);
				}
			steps.Push (step);
			} else {
				steps.Push (step);
			}
		}

		// Where the mask's alpha is 0 the painted pixel stays, and material alpha follows
		// paintMaterialPixels wherever paint alpha is non-zero. Where the mask's alpha is
		// non-zero, paint and material alpha both become 0.
		byte[] pixelsAux = new byte[paintEngine.pixels.Length];
		System.Array.Copy (paintEngine.pixels, pixelsAux, paintEngine.pixels.Length);
		pixelNumber = 0;
		for(int y = 0; y < paintEngine.tex.height; y++)
		{
			for(int x = 0; x < paintEngine.tex.width; x++)
			{
				if (paintEngine.maskPixels[pixelNumber + 3] == 0) {
					paintEngine.pixels[pixelNumber] = pixelsAux[pixelNumber];
					paintEngine.pixels[pixelNumber + 1] = pixelsAux[pixelNumber + 1];
					paintEngine.pixels[pixelNumber + 2] = pixelsAux[pixelNumber + 2];
					paintEngine.pixels[pixelNumber + 3] = pixelsAux[pixelNumber + 3];
					if (pixelsAux[pixelNumber + 3] == 0) {
						paintEngine.targetMaterialTexturePixels [pixelNumber + 3] = 0;
					} else {
						paintEngine.targetMaterialTexturePixels [pixelNumber + 3] = paintEngine.paintMaterialPixels [pixelNumber + 3];
					}
				} else {
					paintEngine.pixels[pixelNumber] = pixelsAux[pixelNumber];
					paintEngine.pixels[pixelNumber + 1] = pixelsAux[pixelNumber + 1];
					paintEngine.pixels[pixelNumber + 2] = pixelsAux[pixelNumber + 2];
					paintEngine.pixels[pixelNumber + 3] = 0;
					paintEngine.targetMaterialTexturePixels[pixelNumber + 3] = 0;
				}
				pixelNumber += 4 ;
			}
		}
			if (savedPattern != -1)
				paintController.SetPattern (savedPattern);
			paintEngine.brushMode = saveBrushMode;
			paintEngine.selectedBrush = savedBrush;
			// savedColor must be a valid palette index or this lookup throws.
			paintEngine.paintColor = paintController.palette [savedColor];
			paintEngine.ReadCurrentCustomBrush();
		
			// Both textures are uploaded only once, after replay and masking, so intermediate
			// strokes are never shown.
			paintEngine.tex.LoadRawTextureData(paintEngine.pixels);
			paintEngine.tex.Apply();
			paintEngine.materialTexture.LoadRawTextureData (paintEngine.targetMaterialTexturePixels);
			paintEngine.materialTexture.Apply (false); 
			paintEngine.gameObject.GetComponent<MeshCollider> ().enabled = true;
	
	}

	public void UndoLastStep()
	{
		// Nothing happens while the dry lamp works, while doingWork is set, or when there is
		// nothing to undo.
		if (!paintController.isDryLampWorking) {
						if (!doingWork && steps.Count > 0) {
								doingWork = true;
				SoundManager.Instance.Play_ButtonClick();
								Step step = steps.Pop ();
								Debug.Log (step.type.ToString ());
								// The stroke was popped before the rebuild, so it is left out of
								// the replay and then moves to the redo stack.
								if (step.type == 0) {
										UndoRedrawSteps ();
										doingWork = false;
								}
								if (step.type == 1) {
										// Hidden rather than destroyed, so redo can show the same
										// object again.
										step.target.SetActive (false);
										doingWork = false;
								}
								if (step.type == 2) {
										// Reactivates stickerHolder with sprite
										// stickers[targetIndex] and the step's stored position,
										// scale and rotation.
										paintController.stickerHolder.gameObject.SetActive (true);
										paintController.stickerHolder.GetComponent<SpriteRenderer> ().sprite = paintController.stickers [step.targetIndex];
					paintController.stickerHolder.GetComponent<StickerController>().enabled = true;
					paintController.stickerHolder.transform.position = step.position;
										paintController.stickerHolder.transform.localScale = step.scale;
										paintController.stickerHolder.transform.rotation = step.rotation;
								}
								if (step.type == 3) {
										paintController.SetSticker (step.targetIndex);
								}
				if (step.type == 5) {
					// Swap: the current transform is read, the stored one applied, and the read
					// one stored. If a gesture moved a sticker from A to B, the step holds A; undo
					// moves it to A and stores B, and redo moves it back to B and stores A.
					Vector3 auxPosition = step.target.transform.position;
					Quaternion auxRotation = step.target.GetComponent<StickerController> ().sticker.transform.localRotation;
					Vector3 auxScale = step.target.GetComponent<StickerController> ().sticker.transform.localScale;
					step.target.transform.position = step.position;
					step.target.GetComponent<StickerController> ().sticker.transform.localRotation = step.rotation;
					step.target.GetComponent<StickerController> ().stickerCollider.transform.localRotation = step.rotation;
					step.target.GetComponent<StickerController >().enabled = true;
					step.target.GetComponent<StickerController> ().sticker.transform.localScale = step.scale;
					step.target.GetComponent<StickerController> ().stickerCollider.transform.localScale = step.auxScale;
					step.rotation = auxRotation;
					step.scale = auxScale;
					// auxScale is also set from the sticker's scale, so the collider matches the
					// sticker after the next swap.
					step.auxScale = auxScale;
					step.position = auxPosition;
					doingWork = false;
				}

			    if (step.type == 6) {
					// Same swap for the shape: with the step holding 2 and shape 4 current, undo
					// sets 2 and stores 4, and redo sets 4 and stores 2.
					int auxShape = paintController.shapeIndex;
					paintController.SetShape (step.targetIndex);
					step.targetIndex = auxShape;
					doingWork = false;
				}
								// Every undone step moves to the redo stack, including types with
								// no branch above.
								redoSteps.Push (step);
						}
				}
	}
	public void ClearSteps(){
		steps.Clear ();
		redoSteps.Clear ();
	}
	public void RedoLastStep()
	{
		if (!paintController.isDryLampWorking) {
						Debug.Log ("Redo step" + redoSteps.Count);
						if (!doingWork && redoSteps .Count> 0) {
				SoundManager.Instance.Play_ButtonClick();	
								doingWork = true;
								Step step = redoSteps.Pop ();

								// Draws only this stroke over the current texture using the step's
								// brush settings, then restores the user's settings. The pattern
								// check here comes before the -2 check, so an erasing stroke ends
								// in clear mode. useAdditiveColors is false for the stroke and set
								// back to true afterwards.
								if (step.type == 0) {
										BrushProperties tempBrush = paintEngine.brushMode;
										int tempColor = paintEngine.colorIndex;
										int tempPattern = paintEngine.patternIndex;
										int tempbrush = paintEngine.selectedBrush;
										paintEngine.selectedBrush = step.brushIndex;
										if (step.colorIndex != -1 && step.colorIndex != -2) {
												paintEngine.paintColor = paintController.palette [step.colorIndex];
												paintEngine.brushMode = BrushProperties.Default;
										}
										if (step.patternIndex != -1) {
												paintEngine.brushMode = BrushProperties.Pattern;
												paintController.SetPattern (step.patternIndex);
										}
					if (step.colorIndex == -2) {
						paintEngine. paintColor = paintEngine.clearColor;
						paintEngine.brushMode = BrushProperties.Clear;
						paintEngine.useAdditiveColors = false;
					}
										paintEngine.ReadCurrentCustomBrush ();
										for (int i = 0; i < step.drawCoordinates.Count; i++) {
												paintEngine.DrawCustomBrush2 ((int)step.drawCoordinates [i].x, (int)step.drawCoordinates [i].y);
										}
										paintEngine.useAdditiveColors = true;
					// Same mask pass as in UndoRedrawSteps, then both textures are uploaded.
					byte[] pixelsAux = new byte[paintEngine.pixels.Length];
					System.Array.Copy(paintEngine.pixels,pixelsAux, paintEngine.pixels.Length);
					int pixelNumber = 0;
										for (int y = 0; y < paintEngine.tex.height; y++) {
												for (int x = 0; x < paintEngine.tex.width; x++) {
														if (paintEngine.maskPixels [pixelNumber + 3] == 0) {
																paintEngine.pixels [pixelNumber] = pixelsAux[pixelNumber];
																paintEngine.pixels [pixelNumber + 1] = pixelsAux[pixelNumber + 1];
																paintEngine.pixels [pixelNumber + 2] = pixelsAux[pixelNumber + 2];
																paintEngine.pixels [pixelNumber + 3] = pixelsAux[pixelNumber + 3];
																if (pixelsAux [pixelNumber + 3] == 0) {
																		paintEngine.targetMaterialTexturePixels [pixelNumber + 3] = 0;
																} else {
																		paintEngine.targetMaterialTexturePixels [pixelNumber + 3] = paintEngine.paintMaterialPixels [pixelNumber + 3];
																}
														} else {
																paintEngine.pixels [pixelNumber] = pixelsAux [pixelNumber];
																paintEngine.pixels [pixelNumber + 1] = pixelsAux [pixelNumber + 1];
																paintEngine.pixels [pixelNumber + 2] = pixelsAux [pixelNumber + 2];
																paintEngine.pixels [pixelNumber + 3] = 0;
																paintEngine.targetMaterialTexturePixels [pixelNumber + 3] = 0;
														}
														pixelNumber += 4;
												}
										}

										if (tempPattern != -1)
												paintController.SetPattern (tempPattern);
										paintEngine.brushMode = tempBrush;
										paintEngine.selectedBrush = tempbrush;
										paintEngine.paintColor = paintController.palette [tempColor];
										paintEngine.ReadCurrentCustomBrush ();

										paintEngine.tex.LoadRawTextureData (paintEngine.pixels);
										paintEngine.tex.Apply ();
										paintEngine.materialTexture.LoadRawTextureData (paintEngine.targetMaterialTexturePixels);
										paintEngine.materialTexture.Apply (false); 
										paintEngine.gameObject.GetComponent<MeshCollider> ().enabled = true;
								}
								if (step.type == 1) {
										step.target.SetActive (true);
								}
				if (step.type == 5) {
					Vector3 auxPosition = step.target.transform.position;
					Quaternion auxRotation = step.target.GetComponent<StickerController> ().sticker.transform.localRotation;
					Vector3 auxScale = step.target.GetComponent<StickerController> ().sticker.transform.localScale;
					step.target.transform.position = step.position;
					step.target.GetComponent<StickerController> ().sticker.transform.localRotation = step.rotation;
					step.target.GetComponent<StickerController> ().stickerCollider.transform.localRotation = step.rotation;
					step.target.GetComponent<StickerController >().enabled = true;
					step.target.GetComponent<StickerController> ().sticker.transform.localScale = step.scale;
					step.target.GetComponent<StickerController> ().stickerCollider.transform.localScale = step.auxScale;
					step.rotation = auxRotation;
					step.scale = auxScale;
					step.auxScale = auxScale;
					step.position = auxPosition;
					doingWork = false;
				}
				if (step.type == 6) {
					int auxShape = paintController.shapeIndex;
					paintController.SetShape (step.targetIndex);
					step.targetIndex = auxShape;
					doingWork = false;
				}
								// The step returns to the undo stack, and doingWork is released
								// here for every type.
								steps.Push (step);
								doingWork = false;
						}
				}
	}
}
