using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;

/// <summary>
/// Guess-the-colour round on top of a slot win. LastWin is the amount at stake, doubled on each
/// right guess and zeroed on a wrong one. A row of ace cards shows recent results.
/// </summary>
public class MiniGame2xMultipleScript : MonoBehaviour 
{
    ObscuredInt LastWin;           // Сохраненное значение последнего выигрыша
    public ObscuredInt Bonus;      // Умноженное значение последнего выигрыша
    public int RandValue;           // Запоминаем радомное значение
    public int RandMaxValue = 100;
    
    // Кол-во нажатий на кнопки
    public int AllowButtonsToClose; // Какое кол-во карт с выигрышем должно открыться, чтобы появилась кнопка закрытия
    public GameObject CloseButton;  // Объект кнопки

    // Уровень масти 
    public GameObject ShirtCard;    // Рубашка уровня выпавшей масти
    public GameObject WinCard;      // Выигрышная карта
    // Уровень карт
    public GameObject[] Buttons;     // Все кнопки, следовательно, и все карты 
    /// <summary>
    /// Hidden cards are set to null here rather than removed, so later loops must skip null
    /// entries.
    /// </summary>
    public List<GameObject> ListCards;      // Список добавленных карт аса

    public bool BlockedPressButton; // Игра окончена, даже если не все карты были перевернуты

    public GameObject CardAceRedPrefab;     // Карта Туза Красной Масти
    public GameObject CardAceBlackPrefab;   // Карта Туза Черной Масти
    public GameObject CardAceInstance;      // Под-объект карты тузы, который будет создан в рантайм
    public GameObject SpawnCardsPoint;      // Место, куда будут добавлятся выпавшие тузы
    /// <summary>
    /// This is the count of visible aces in the row and sets each card's x position as -80 * index.
    /// After each win it stays at five.
    /// </summary>
    public int CountSpawnCards;             // Кол-во добавленных карт
    /// <summary>
    /// Used both for the tween length and for the coroutine waits, which add 0.1 s so the next step
    /// starts after the tween ends.
    /// </summary>
    private float DurationAnimMoveCard = 1f;  // Длительность анимации перемещения карты

    public Text BonusText;          // Кол-во бонуса
    public Text BonusNextText;      // Кол-во следующего бонуса
    public Button CollectButton;    // Кнопка сбросить Бонус

    public bool IsWinRedCard;           // Выигрышная красная карта 
    public bool IsWinBlackCard;         // Выигрышная черная карта

    // Статистика --- 

    // Открыто карт
    public int StatisticQtyOpenCard;
    // Выигрышных карт
    public int StatisticQtyWinCard;
    // Проигрышных карт
    public int StatisticQtyLoseCard;
    // Выигрышной красной карты
    public int StatisticQtyWinRedCard;
    // Выигрышной черной карты
    public int StatisticQtyWinBlackCard;

    // Ссылка на слот-менеджер
    GameObject slotmanager;

    // Use this for initialization
    void Start () 
    {

    }
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void InitGame(int ALastWin)
    {
        // поместим сюда скрипт менеджера слота
        slotmanager = GameObject.FindGameObjectWithTag("SlotManager");

        // Инициализируем список добавленных карт
        ListCards = new  List<GameObject>();

        // Инициализируем доступные переменные
        Bonus      = 0;

        // Bonus stays 0 until the player wins or collects.
        LastWin    = ALastWin;
        // Делаем кнопку вначале неактивной
        if(CloseButton != null)
        {
            CloseButton.SetActive(false);
        }

        // Uses ListCards, which is created just above. The row is filled before the first round is
        // dealt.
        CreateFiveRandCard();


        InitGameParm2();


	}

    /// <summary>
    /// Runs at the start and again after every right guess. It picks one colour and marks every
    /// button of that colour as winning.
    /// </summary>
    private void InitGameParm2()
    {
        // Сбрасываем параметр блокировки
        BlockedPressButton = false;

        // Устанавливаем текст с кол-во бонуса
        SetBonusText();

        // Активируем рубашку
        ShirtCard.SetActive(true);

        // Получим выпавшую масть
        ButtonMiniGame.EnumTypeCard LocalTypeCard = GetRandTypeCard();

        // Добавляем карты
        foreach (GameObject LocalButton in Buttons)
        {
            if (LocalButton != null)
            {
                // Покажем кнопку
                LocalButton.SetActive(true);

                // Получим ссылку на кнопку карты
                ButtonMiniGame CardButton = LocalButton.GetComponent<ButtonMiniGame>();

                // Сбросим параметры
                CardButton.WasPressed = false;
                // Cleared on every button so a button that won the previous round does not stay a
                // winner.
                CardButton.IsWinning = false;

                // Определяем выигрышная карта или нет
                if(LocalTypeCard == CardButton.TypeCard)
                {
                    // Запишем какая карта выигрышная (красная или черая?)
                    if (CardButton.TypeCard == ButtonMiniGame.EnumTypeCard.etcRed)
                    {
                        // Both flags are set together so exactly one colour counter goes up on a
                        // win.
                        IsWinRedCard = true;
                        IsWinBlackCard = false;
                    }

                    if (CardButton.TypeCard == ButtonMiniGame.EnumTypeCard.etcBlack)
                    {
                        IsWinRedCard = false;
                        IsWinBlackCard = true;
                    }
                    // Устанавливаем выигрышную карту
                    CardButton.IsWinning = true;

                    // Если задан префаб для выигрышной карты, то создадим его
                    if (CardButton.WinImagePrefab != null)
                    {
                        // A new WinCard is made each round. The previous one has already been
                        // moved into ListCards under SpawnCardsPoint.
                        WinCard = Instantiate(CardButton.WinImagePrefab, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
                        WinCard.transform.SetParent(ShirtCard.transform.parent); // родитель тот же, что и у ShirtCard
                        // Устанавливаем правильные координаты
                        WinCard.transform.localPosition = ShirtCard.transform.localPosition;
                        WinCard.transform.localScale = new Vector3(1, 1, 1);
                        // Но пока не открываем её
                        WinCard.SetActive(false);
                    }
                }
            }
        }
    }

    /* Нажата кнопка */
    public void ButtonPressed(GameObject Button)
    {
        // Проверим, если все кнопки были нажаты, то блокируем Button
        if (BlockedPressButton)
        {
            // BlockedPressButton is cleared again by InitGameParm2 when the next round is dealt.
            return;
        }

        BlockedPressButton = true;
        // Получим скрипт кнопки
        ButtonMiniGame LocalCardButton = Button.GetComponent<ButtonMiniGame>();
        // CheckVisibleCloseButton counts these flags against AllowButtonsToClose.
        LocalCardButton.WasPressed = true;
        CheckVisibleCloseButton();

        // Ставим карту новой карты на место рубашки и убираем рубашку
        WinCard.transform.position = ShirtCard.transform.position;
        // The card shown is always the winning colour's card, whichever button was pressed. Its
        // position is set before it is shown so it does not flash in the wrong place.
        WinCard.SetActive(true);
        ShirtCard.SetActive(false);

        // Статистика --- 
        // Открыто еще одна карта
        StatisticQtyOpenCard++;

        if(LocalCardButton.IsWinning)
        {
            // Статистика --- 
            StatisticQtyWinCard++;              // Кол-во выигрышных карт
            if (IsWinRedCard)
                StatisticQtyWinRedCard++;       // Кол-во выигрышных красных карт
            if (IsWinBlackCard)
                StatisticQtyWinBlackCard++;     // Кол-во выигрышных черных карт
                                                
            // Умножаем бонус на 2
            Bonus = LastWin * 2;
            // Keeps doubling from round to round. A stake of 10 becomes 20 and then 40 after two
            // right guesses.
            LastWin = Bonus;

            // Теперь перемещаем выигрышную карту к выпавшим тузам
            WinCard.transform.SetParent(SpawnCardsPoint.transform);

            // Передвинем карты
            MoveExistsCards();
            // Анимированно переместим карту в нужное нам место
            WinCard.transform.DOLocalMove(new Vector3(-80 * CountSpawnCards, 0, 0), DurationAnimMoveCard);
            // The target above is read after MoveExistsCards has dropped CountSpawnCards by one.
            // With five cards the new card goes to x = -80 * 4 = -320, the slot freed at the end
            // of the row.
            WinCard.transform.DOScale(new Vector3(0.5f, 0.5f, 1f), DurationAnimMoveCard);



            // Добавим в список выбранную карту
            ListCards.Add(WinCard);
            // Увеличиваем на один счетчик карт
            CountSpawnCards++;

            // Получим скрипт менеджера слота
            SlotManagerScript slotmanagerscript;
            // slotmanager is set only in InitGame, so InitGame must run before any press.
            slotmanagerscript = slotmanager.GetComponent<SlotManagerScript>();
            if (slotmanagerscript != null)
            {
                // Сыграем звук перемещения карты
                slotmanagerscript.PlayAudioClipShot(slotmanagerscript.SoundCardMove);
            }

            // Вызываем пересоздание игры
            StartCoroutine(ReInitGameCoroutine());
        }
        else
        {
            // Статистика --- 
            StatisticQtyLoseCard++;
            // Выпал проигрыш
            Bonus       = 0;
            // Zeroing LastWin makes SetBonusText show 0 for both the current and the next amount.
            LastWin     = 0;
            // Установим текст
            SetBonusText();

            // Закрываем игру
            StartCoroutine(CloseGameCoroutine());
        }

        
    }

    // Проверка, нужно ли показать кнопку закрытия
    void CheckVisibleCloseButton()
    {
        
        // WasPressed is reset for each round, so this counts presses in the current round only.
        int LocalVisibleCheckedButtons = 0;
        foreach (GameObject LocalButton in Buttons)
        {
            if (LocalButton != null)
            {
                ButtonMiniGame CardButton = LocalButton.GetComponent<ButtonMiniGame>();
                if(CardButton.WasPressed)
                {
                    LocalVisibleCheckedButtons++;
                }
            }
        }

        // If AllowButtonsToClose is 0 or less, every call blocks the buttons.
        if(LocalVisibleCheckedButtons >= AllowButtonsToClose)
        {
            // Блокируем кнопки
            BlockedPressButton = true;
            // Показываем кнопку закрытия
            if(CloseButton != null)
            {
                CloseButton.SetActive(true);
            }
        }
    }

    /* Создаем 5 Радомных тузов */
    void CreateFiveRandCard()
    {
        // Five aces of random colour are placed at x = 0, -80, -160, -240 and -320.
        for (int i = 0; i < 5; i++)
        {
            CreateOneSpawnCard();
        }
    }

    /* Создаем  один  объект карты Аса */
    void CreateOneSpawnCard()
    {
        // With any reference missing, no card is made and CountSpawnCards does not advance.
        if (SpawnCardsPoint == null)
            return;
        if (CardAceRedPrefab == null)
            return;
        if (CardAceBlackPrefab == null)
            return;

        // Получаем радомную масть карты
        ButtonMiniGame.EnumTypeCard LocalTypeCard = GetRandTypeCard();

        // Если красная
        if (LocalTypeCard == ButtonMiniGame.EnumTypeCard.etcRed)
        {
            CardAceInstance = Instantiate(CardAceRedPrefab, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
        }
        // Если черная
        else if (LocalTypeCard == ButtonMiniGame.EnumTypeCard.etcBlack)
        {
            CardAceInstance = Instantiate(CardAceBlackPrefab, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
        }
        else
        { // не должно быть других вариантов
            // GetRandTypeCard returns only red or black.
            return;
        }

        // Теперь перемещаем
        CardAceInstance.transform.SetParent(SpawnCardsPoint.transform);
        // Устанавливаем правильные координаты
        CardAceInstance.transform.localPosition = new Vector3(-80 * CountSpawnCards, 0, 0);
        CardAceInstance.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

        // Добавим в список выбранную карту
        ListCards.Add(CardAceInstance);
        // Увеличиваем на один счетчик карт
        CountSpawnCards++;
    }

    /* Устанавливает текст бонуса на экран */
    void SetBonusText()
    {
        // Если нашли текст, то установим его
        if (BonusText != null)
        {
            BonusText.text = LastWin.ToString();
        }
        // Если нашли текст, то установим его
        if (BonusNextText != null)
        {
            // LastWin 25 shows "25" here and "50" as the next amount.
            BonusNextText.text = (LastWin * 2).ToString();
        }
    }



    /// <summary>
    /// Waits 1.1 s so the won card reaches the row before the new round is dealt.
    /// </summary>
    IEnumerator ReInitGameCoroutine()
    {
        // Ждем завершения анимации
        yield return new WaitForSeconds(DurationAnimMoveCard + 0.1f);
        // Пересоздаем игру
        InitGameParm2();
    }


    // Корутин для закрытия игры
    IEnumerator CloseGameCoroutine()
    {
        // Ждем завершения анимации
        yield return new WaitForSeconds(DurationAnimMoveCard + 0.1f);
        // Закрываем игру
        CloseGame();
    }

    /// <summary>
    /// Only asks the slot manager to hide the game. Bonus, LastWin and the cards are left as they
    /// are.
    /// </summary>
    void CloseGame()
    {
        if (slotmanager != null)
        {
            SlotManagerScript slotmanagerscript = slotmanager.GetComponent<SlotManagerScript>();
            if (slotmanagerscript != null)
            {
                slotmanagerscript.HideCurrentMiniGame();
            }
        }
        else
        {
            Debug.Log("Slot manager not found by tag 'SlotManager'!!!");
        }
    }

    // Если нажали кноку "СБРОС", то сбрасываем бонус и закрываем игру
    public void CollectButtonPressed()
    {
        // Bonus is set equal to LastWin, so after closing it holds the collected amount. After a
        // loss both are 0.
        SlotManagerScript slotmanagerscript = slotmanager.GetComponent<SlotManagerScript>();
        if (slotmanagerscript != null)
        {
            // Сыграем звук нажатия кнопок
            slotmanagerscript.PlaySoundsButtonClick();
        }

        // Получаем сохраненный последний выигрыш
        Bonus = LastWin;
        // Выходим из игры
        CloseGame();
    }

    // Получает радомную масть: черная или красная

    ButtonMiniGame.EnumTypeCard GetRandTypeCard()
    {
        // Получим радомное значение
        int LocalValue = Random.Range(0, RandMaxValue);
        // Проверяем на четность
        if (LocalValue%2 == 0)
        {
            // Черная масть
            return ButtonMiniGame.EnumTypeCard.etcBlack;
        }
        
        // Красная масть
        return ButtonMiniGame.EnumTypeCard.etcRed;
    }

    // Прячет первую видимую карту и сдвигает остальные на один шаг
    void MoveExistsCards()
    {
        // Only the first non-null card is hidden. Every card after it moves one step along the
        // row.
        bool IsHide                = true;
        int CountCardsInVisiblePos = 0;
        for (int i = 0; i < ListCards.Count; i++)
        {
            GameObject LocalCard = ListCards[i];
            if (LocalCard != null)
            {
                // Если нужно спрятать
                if(IsHide)
                {
                    StartCoroutine(HideExistsCard(LocalCard));
                    // Запишем в список
                    ListCards[i] = null;

                    // Прятать нужно только одну карту
                    IsHide = false;
                    // Уменьшаем счетчик кол-во видимых карт
                    CountSpawnCards--;
                }
                else
                {
                    // Все оставшиеся карты сдвигаем на один шаг
                    StartCoroutine(MoveExistsCard(LocalCard, CountCardsInVisiblePos));
                    CountCardsInVisiblePos++;
                }
            }
        }
    }

    /// <summary>
    /// The movement is done by DOTween. The wait only delays the end of the coroutine.
    /// </summary>
    IEnumerator MoveExistsCard(GameObject Card, int CntVisibleCards)
    {
        // Анимированно переместим карту image
        Card.transform.DOLocalMove(new Vector3(-80 * CntVisibleCards, 0, 0), 0.5f);
        // Ждем завершения анимации
        yield return new WaitForSeconds(0.5f);
    }

    IEnumerator HideExistsCard(GameObject Card)
    {
        // Анимированно спрячем карту image
        Card.transform.DOScale(new Vector3(0, 0, 0), 0.5f);
        // Ждем завершения анимации
        yield return new WaitForSeconds(0.5f);
        // Deactivated only after the 0.5 s shrink to zero scale has finished.
        Card.gameObject.SetActive(false);
    }
}
