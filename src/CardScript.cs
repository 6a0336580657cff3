using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardScript : MonoBehaviour
{
    public Sprite image;
    public bool done; //if card is matched
	public int index; //index of sprite in clickedCards variable

    public bool clicked; //if card is clicked
    public GameObject particle;

    void Awake()
    {
        done = false;
        clicked = false;
        // clickedCards is static, so it keeps its entries across scene reloads. Each card empties
        // it on load so a pair left half-open before a restart cannot block clicks.
        MemoryGameManager.clickedCards.Clear();
    }

    //click and check mechanic
    void OnMouseDown()
    {
        //move this card to clickedCards
        if (MemoryGameManager.clickedCards.Count < 2 && !done && !clicked)//check adding 1 or less than 2 cards
        {
            // While a pair waits to be checked, the list holds two cards, so the count check above
            // ignores further clicks until CheckCards clears it.
            SoundManager.Instance.Play_ButtonClick(); //play button sound
            MemoryGameManager.clickedCards.Add(this); //move this card to clickedCards

            GetComponent<SpriteRenderer>().sprite = image; //assign image to this card
            clicked = true; //mark this card as clicked
            particle.GetComponent<ParticleSystem>().Play();

            if (MemoryGameManager.clickedCards.Count == 2) //check 2 cards clicked
            {
                // Only the click that completes the pair starts the check, so one coroutine runs
                // per pair.
                StartCoroutine(CheckCards()); //check clicked cards
            }

        }
        
    }

    IEnumerator CheckCards()
    {

        yield return new WaitForSeconds(0.5F);

        // Cards match when they share an index, which is their slot in selectedSprites, not when
        // their sprites compare equal.
        if (MemoryGameManager.clickedCards[0].index != MemoryGameManager.clickedCards[1].index) //cards don't match
        {
            //close cards
            MemoryGameManager.clickedCards[0].GetComponent<SpriteRenderer>().sprite = MemoryGameManager.memoryGameManager.backImage;
            MemoryGameManager.clickedCards[1].GetComponent<SpriteRenderer>().sprite = MemoryGameManager.memoryGameManager.backImage;

            MemoryGameManager.clickedCards[0].clicked = false; //not clicked so that you can click on them again
            MemoryGameManager.clickedCards[1].clicked = false;

            MemoryGameManager.clickedCards.Clear();

            SoundManager.Instance.Play_MG1_Wrong();

        }
        else //cards match
        {
            //first card matched
            MemoryGameManager.clickedCards[0].done = true;
            // A null sprite hides the matched card, and done keeps it from being clicked again.
            MemoryGameManager.clickedCards[0].GetComponent<SpriteRenderer>().sprite = null;
            
            //second card matched
            MemoryGameManager.clickedCards[1].done = true;
            MemoryGameManager.clickedCards[1].GetComponent<SpriteRenderer>().sprite = null;


            MemoryGameManager.clickedCards[0].clicked = false;
            MemoryGameManager.clickedCards[1].clicked = false;

            MemoryGameManager.clickedCards.Clear();

            SoundManager.Instance.Play_MG1_correct();
            MemoryGameManager.hits++;

            if (NailsGameManager.miniGameMode && MemoryGameManager.hits == 10)// check mini game mode and a cleared board
            {
                PlayerPrefs.SetInt("nails_mgDone", 1);
                PlayerPrefs.SetInt("nails_mgSucess", 1);
            }
            PlayerPrefs.Save();
            
            // Ten pairs fill twenty cards, so the tenth match means the board is cleared. Hits is
            // reset in MemoryGameManager.Awake.
            if (MemoryGameManager.hits == 10) //check hits:
            {
                MemoryGameManager.memoryGameManager.youWonText.SetActive(true);

                MemoryGameManager.memoryGameManager.retryButton.SetActive(true);
                MemoryGameManager.memoryGameManager.homeButton.SetActive(true);

                if (NailsGameManager.miniGameMode)// check mini game mode
                {
                    PlayerPrefs.SetInt("nails_mgDone", 1);
    
                    MemoryGameManager.memoryGameManager.retryButton.SetActive(false);
                    // In mini-game mode retry is hidden and home is re-anchored to x 0.
                    MemoryGameManager.memoryGameManager.homeButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -43);
                }

                SoundManager.Instance.Play_SavePicture(); //play Save sound as well
                Debug.Log("You won!");
            }
        }
    }

}
