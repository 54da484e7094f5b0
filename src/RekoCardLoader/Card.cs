/*
 * Models a playing card as a value, suit, name, optional image and two flags, with comparisons in
 * which a joker matches anything. Only the constructors keep value and name in step: integer
 * constructors derive the name through getCardName, which throws for values outside 0 to 13, and
 * Name constructors take the enum's number as the value. The property setters each change one
 * field on its own.
 */
using System;
using System.Drawing;

namespace RekoCard
{
	public class Card
	{
		/// <summary>
		/// nameToInt and suiteToInt use these enum numbers directly as card values and suit codes;
		/// joker is 0 in both.
		/// </summary>
		public enum Suite {joker=0, club=1, diamond=2, heart=3, spade=4};
		public enum Name {joker=0, ace=1, two=2, three=3, four=4, five=5, six=6, seven=7, 
			eight=8, nine=9, ten=10, jack=11, queen=12, king=13};
		
		private int		cardValue;
		private Suite	cardSuite;
		private Name	cardName;
		private Image	cardImage;
		private bool	cardIsKept;
		private bool	cardIsUpSide;
		
		/// <summary>
		/// Defaults to the ace of clubs with both flags false and no image.
		/// </summary>
		public Card()
		{
			cardValue = 1;
			cardSuite = Suite.club;
			cardName = Name.ace;
			cardImage = null;
			cardIsKept = false;
			cardIsUpSide = false;
		}
		
		public Card(int inCardValue, Suite inCardSuite)
		{
			cardValue = inCardValue;
			cardSuite = inCardSuite;
			cardName = getCardName(inCardValue);
			cardImage = null;
			cardIsKept = false;
			cardIsUpSide = false;
		}
		
		public Card(Name inCardName, Suite inCardSuite)
		{
			cardValue = nameToInt(inCardName);
			cardSuite = inCardSuite;
			cardName = inCardName;
			cardImage = null;
			cardIsKept = false;
			cardIsUpSide = false;
		}
		
		public Card(int inCardValue, Suite inCardSuite, Image inCardImage)
		{
			cardValue = inCardValue;
			cardSuite = inCardSuite;
			cardName = getCardName(inCardValue);
			cardImage = inCardImage;
			cardIsKept = false;
			cardIsUpSide = false;
		}
		
		public Card(Name inCardName, Suite inCardSuite, Image inCardImage)
		{
			cardValue = nameToInt(inCardName);
			cardSuite = inCardSuite;
			cardName = inCardName;
			cardImage = inCardImage;
			cardIsKept = false;
			cardIsUpSide = false;
		}
		
	#region Getter/Setter methods
		
		public int CardValue 
		{
			get { return cardValue; }
			set { cardValue = value; }
		}
		
		public Suite CardSuite 
		{
			get { return cardSuite; }
			set { cardSuite = value; }
		}
		
		public Name CardName 
		{
			get { return cardName; }
			set { cardName = value; }
		}
		
		public Image CardImage
		{
			get { return cardImage; }
			set { cardImage = value; }
		}
		
		public bool CardIsKept
		{
			get { return cardIsKept; }
			set { cardIsKept = value; }
		}
		
		public bool CardIsUpSide
		{
			get { return cardIsUpSide; }
			set { cardIsUpSide = value; }
		}
	#endregion
		
		
		/// <summary>
		/// Maps 0 to 13 onto Name; any other value throws NotSupportedException, which the integer
		/// constructors and valueToString pass on to the caller.
		/// </summary>
		public Name getCardName(int inCardValue)
		{
			switch(inCardValue){
				case 0:
					return Name.joker;
				case 1:
					return Name.ace;
				case 2:
					return Name.two;
				case 3:
					return Name.three;
				case 4:
					return Name.four;
				case 5:
					return Name.five;
				case 6:
					return Name.six;
				case 7:
					return Name.seven;
				case 8:
					return Name.eight;
				case 9:
					return Name.nine;
				case 10:
					return Name.ten;
				case 11:
					return Name.jack;
				case 12:
					return Name.queen;
				case 13:
					return Name.king;
				default:
					throw new NotSupportedException("No other card value supported!");
			}
		}
		
		/// <summary>
		/// Formats the card as {name, suite}, for example {queen, heart}.
		/// </summary>
		public override string ToString ()
		{
			return "{" + nameToString(cardName) + ", " + suiteToString(cardSuite) + "}";
		}
		
		public string valueToString(int cardValue)
		{
			return nameToString(getCardName(cardValue));
		}
		
		public string valueToString(Suite cardSuite)
		{
			return suiteToString(cardSuite);
		}
		
		/// <summary>
		/// A joker on either side, judged by name, makes this comparison and the others true, even
		/// for greater and smaller tests, so cardGreaterThan and cardSmallerThan can both be true
		/// for one pair. Otherwise only the value is compared, never the suite.
		/// </summary>
		public bool cardEquals(Card card)
		{
			if(card.cardName == Name.joker)
				return true;
			if(cardName == Name.joker)
				return true;
			return cardValue == card.cardValue;
		}
		
		public bool cardGreaterThan(Card card)
		{
			if(card.cardName == Name.joker)
				return true;
			if(cardName == Name.joker)
				return true;
			return cardValue > card.cardValue;
		}
		
		public bool cardSmallerThan(Card card)
		{
			if(card.cardName == Name.joker)
				return true;
			if(cardName == Name.joker)
				return true;
			return cardValue < card.cardValue;
		}
		
		/// <summary>
		/// True when this card sits directly below the given one (for example 7 before 8), when a
		/// king (13) comes before an ace (1), or when either card is a joker; every test is checked
		/// and any match sets the result.
		/// </summary>
		public bool cardFollows(Card card)
		{
			bool result = false;
				
			if(card.cardName == Name.joker)
				result = true;
			if(cardName == Name.joker)
				result = true;			
			if(cardValue == card.cardValue - 1)
				result = true;
			if(cardValue == 13 && card.cardValue == 1)
				result = true;
			
			return result;
		}
		
		/// <summary>
		/// Same as cardFollows but with a gap of two, for example 6 before 8, with a queen (12)
		/// before an ace (1) as the wrap case.
		/// </summary>
		public bool cardFollowsNextCard(Card card)
		{
			bool result = false;
			
			if(card.cardName == Name.joker)
				result = true;
			if(cardName == Name.joker)
				result = true;			
			if(cardValue == card.cardValue - 2)
				result = true;
			if(cardValue == 12 && card.cardValue == 1)
				result = true;
			
			return result;
		}
		
		public bool cardOfSameSuite(Card card)
		{
			if(card.cardName == Name.joker)
				return true;
			if(cardName == Name.joker)
				return true;
			return cardSuite == card.cardSuite;
		}
		
		/// <summary>
		/// Unlike the comparisons, which look at the name, this requires both suite joker and value
		/// 0.
		/// </summary>
		public bool cardIsJoker()
		{
			return CardSuite == Suite.joker && cardValue == 0;
		}
		
		/// <summary>
		/// Returns the lower-case English name; a Name value outside the enum throws
		/// NotSupportedException.
		/// </summary>
		public string nameToString(Name name)
		{
			switch(name){
				case Name.joker:
					return "joker";
				case Name.ace:
					return "ace";
				case Name.two:
					return "two";
				case Name.three:
					return "three";
				case Name.four:
					return "four";
				case Name.five:
					return "five";
				case Name.six:
					return "six";
				case Name.seven:
					return "seven";
				case Name.eight:
					return "eight";
				case Name.nine:
					return "nine";
				case Name.ten:
					return "ten";
				case Name.jack:
					return "jack";
				case Name.queen:
					return "queen";
				case Name.king:
					return "king";
				default:
					throw new NotSupportedException("No other card value supported!");
			}
		}
		
		public string suiteToString(Suite suite)
		{
			switch(suite){
				case Suite.joker:
					return "joker";
				case Suite.club:
					return "club";
				case Suite.diamond:
					return "diamond";
				case Suite.heart:
					return "heart";
				case Suite.spade:
					return "spade";
				default:
					throw new NotSupportedException("No other suite existe!");
			}
		}
		
		public int nameToInt(Name name)
		{
			return (int) name;
		}
		
		public int suiteToInt(Suite suite)
		{
			return (int) suite;
		}
		
	}//of class Card

}//of namespace
