using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Deals the board: picks ten pictures, puts each on two random cards, and holds the static state
/// that CardScript reads.
/// </summary>
public class MemoryGameManager : MonoBehaviour
{

    //this script assigns linked cards into random locations

    public int size; // size of the card matrix
    public CardScript[] cards; // this script is attached on each card, all cards are refernced here


    public List<Sprite> listOfAllSprites; //total of 20 sprites
    public List<Sprite> selectedSprites; //10 sprites picked from total 20
    public List<int> randomizedIndices = new List<int>(); //generareted indices for each card from 0-9


    public static List<CardScript> clickedCards = new List<CardScript>(); //for 2 clicked cards

    public Sprite backImage; //temaplte of a card

    public static int hits;
    public GameObject youWonText;

    public GameObject homeButton;
    public GameObject retryButton;

    public static MemoryGameManager memoryGameManager;
    public GameObject transitionImage;


    void Update()
    {
        // Escape is also the Android back key.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            BackButton();
        }
    }

    public void SelectSpritesForGame()
    {
        //move 10 spites from total of 20
        while (selectedSprites.Count < 10)
        {
            // Removing each pick keeps the ten pictures distinct. This needs at least ten sprites
            // in listOfAllSprites, or indexing the emptied list throws.
            int index = Random.Range(0, listOfAllSprites.Count); //generate a random index
            selectedSprites.Add(listOfAllSprites[index]); //move it to selectedSprites
            listOfAllSprites.Remove(listOfAllSprites[index]); //remove it from the total sprites in the script
        }
    }

    void RandomizeIndices()
    {
        // Each index appears exactly twice, so every picture lands on two cards. Drawing without
        // replacement shuffles them.
        List<int> generetedIndices = new List<int>{ 0,1,2,3,4,5,6,7,8,9, 0,1,2,3,4,5,6,7,8,9}; //set of indices from 0-9

        while(randomizedIndices.Count < 20)
        {
            int index = Random.Range(0, generetedIndices.Count); //generate a random index
            randomizedIndices.Add(generetedIndices[index]); //move it to randomizedIndices
            generetedIndices.Remove(generetedIndices[index]); //remove it from the generated indices
        }
    
    }


    public void SetSpritesAndIndicesToCards()
    {
        // cards needs at least twenty entries and selectedSprites ten, or indexing throws.
        for (int i = 0; i < randomizedIndices.Count; i++)
        {
            cards[i].index = randomizedIndices[i]; // asssighn random indecies to cards variable
            cards[i].image = selectedSprites[randomizedIndices[i]]; //assigning sprites to each card and linkening it to card's own variable
            cards[i].GetComponent<SpriteRenderer>().sprite = backImage; //assigning backs of cards in the beginning
        }
    }

    //when game scene starts for the first time
    void Awake()
    {

        // Set first, since cards reach the back image and win UI through this static.
        memoryGameManager = this;

        // Hits is static, so without this reset it would carry over from the previous round.
        hits = 0; //set the hits = 0

        ZenvirixCMS.Instance.HideBanner();

        // Order matters: SetSpritesAndIndicesToCards reads the lists that these two calls fill.
        SelectSpritesForGame(); // set 10 sprites from 20
        RandomizeIndices(); //set ramdom indices for each card
        SetSpritesAndIndicesToCards();// assign sprites, indecies and backimages to each card

        if (NailsGameManager.miniGameMode) 
        {
            PlayerPrefs.SetInt("nails_mgDone", 1);
            transitionImage.GetComponent<Animator>().Play("TransitionClose");
        }

    }
    
    void PlayMusic()
    {
        SoundManager.Instance.Play_MG1Music();
    }


    public void BackButton()
    {
        SoundManager.Instance.Play_ButtonClick();
        transitionImage.GetComponent<Animator>().Play("TransitionOpen");

        if (!NailsGameManager.miniGameMode)
        {
            // The scene loads after 2.5 seconds, giving the TransitionOpen animation time to play.
            StartCoroutine(WaitAndLoadScene(2.5f, "MainScene"));

            if (!NailsGameManager.removeAds)// if not premium account
            {
                ZenvirixCMS.Instance.ShowInterstitial(6);
            }
        }
        else
        {
            StartCoroutine(WaitAndLoadScene(2.5f, "WaitingRoom")); //in MG we just need to wait until its finishes and then we go back to wating room
        }
    }

    public void Restart()
    {
        SoundManager.Instance.Play_ButtonClick();
        transitionImage.GetComponent<Animator>().Play("TransitionOpen");

        // Reloading the scene reruns Awake, which deals a fresh board.
        StartCoroutine(WaitAndLoadScene(2.5f, "MiniGame_2"));
    }

    IEnumerator WaitAndLoadScene(float delay, string scene)
    {
        yield return new WaitForSeconds(delay);
        SoundManager.Instance.Play_GameplayMusic();
        Application.LoadLevel(scene);
    }
    
    public void ButtonClick()
    {
        SoundManager.Instance.Play_ButtonClick();
    }

}
