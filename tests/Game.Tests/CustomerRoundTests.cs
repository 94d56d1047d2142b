/*
 * Runs the example barbershop scene frame by frame and checks a customer's round against its
 * timings: arriving at the publicity rate, queueing, taking a wait seat, ordering and getting
 * angry, washing, cutting, paying and leaving, plus the particle and hair pools. Most timing
 * checks pair Run, given a span just short of the expected moment, with RunUntil, given a
 * condition and a short bound in seconds, so each moment is pinned from both sides. Private
 * helpers read a client's state, the clip playing on its Animator and the particles of a type that
 * are playing, and tap an order through the client's _order field.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Common;
using UnityEngine;
using Xunit;
using static Example.Scene;
using static Game.Tests.World;
using Object = UnityEngine.Object;
using Vector3 = UnityEngine.Vector3;

namespace Game.Tests
{
    public class CustomerRoundTests
    {
        [Fact]
        public void A_customer_goes_through_the_whole_round_and_pays_the_price_of_the_hairstyle()
        {
            var game = Scene();
            var money = BigInteger.Parse(game.Data.Money);
            var exp = BigInteger.Parse(game.Data.CurExp);
            // 只有这一位顾客
            GameObject.Find("PopularityToClient").SetActive(false);
            // On failure the last 40 log lines are shown, to tell where the round stalled.
            Assert.True(RunUntil(() => BigInteger.Parse(game.Data.Money) > money, 120), string.Join("\n", Log.TakeLast(40)));
            // The expected price is the first level of the first hairstyle in the fixed
            // configuration; money and experience must both rise by exactly this amount.
            var price = BigInteger.Parse(Basic.FixedConfig.HairPrices[0].LevelPrice[0].Earn);
            Assert.Equal(money + price, BigInteger.Parse(game.Data.Money));
            Assert.Equal(exp + price, BigInteger.Parse(game.Data.CurExp));
            // 付了钱，柜台上那本订单收走
            Assert.Empty(OrderFactory.Instance.Books);
            // The order counter on the main pane reads 0 once the book is collected.
            Assert.Equal("0", TextOf("MainPane_U", "OrderNum_U"));
        }

        [Fact]
        public void A_quiet_customer_orders_nothing_and_after_the_cut_walks_out_without_paying()
        {
            var game = Scene();
            var quiet = Clients.Single();
            // Set before any frame runs, so the whole round is played as a NoTalk customer that
            // still reaches Pay.
            quiet.Type = ClientType.NoTalk;
            var money = game.Data.Money;
            Assert.True(RunUntil(() => State(quiet) == ClientState.Pay, 120), string.Join("\n", Log.TakeLast(40)));
            // Deactivation marks the walk-out; the position may be up to 1 unit from the end
            // point.
            Assert.True(RunUntil(() => !quiet.gameObject.activeSelf, 20));
            Assert.True(Vector3.Distance(game.EndPos.position, quiet.transform.position) <= 1);
            // Money is compared as the stored string, so any change at all would fail here.
            Assert.Equal(money, game.Data.Money);
        }

        /// <summary>
        /// Every live ClientBehaviour; several tests rely on exactly one existing right after
        /// Scene().
        /// </summary>
        private static ClientBehaviour[] Clients => Object.FindObjectsOfType<ClientBehaviour>();

        private static ClientState State(ClientBehaviour client) => client.GetClientState();

        /// <summary>
        /// Name of the clip on layer 0, used to tell Breath from AngryStand, TakePhone and the
        /// like.
        /// </summary>
        private static string Anim(Component c) => c.GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.name;

        /// <summary>
        /// Reads the private _order field and invokes its Button's onClick, as a player's tap
        /// would.
        /// </summary>
        private static void TapOrder(ClientBehaviour client) => ((GameObject)client.Get("_order")).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

        /// <summary>
        /// Only particles of the given type that are playing, so stopped or pooled ones are not
        /// counted.
        /// </summary>
        private static ParticleCtrl[] Playing(ParticleType type) =>
            Object.FindObjectsOfType<ParticleCtrl>().Where(p => p.type == type && p.particle.isPlaying).ToArray();

        [Fact]
        public void Customers_arrive_at_the_publicity_rate_walk_to_the_line_head_and_take_a_free_wait_seat()
        {
            var game = Scene();
            game.Data.InitSpeed = 2;
            var first = Clients.Single();
            Assert.Same(game.SceneCrl.transform, first.transform.parent);
            Assert.Equal("1人", TextOf("MainPane_U", "QueueText_U"));
            Assert.True(RunUntil(() => State(first) == ClientState.FindWaitSeat, 5));
            // The first client stops at the start position, within 0.2, before looking for a seat.
            Assert.True(Vector3.Distance(game.StartPos.position, first.transform.position) <= 0.2f);
            Assert.True(RunUntil(() => State(first) == ClientState.Wait, 5));
            Assert.Same(first, game.Data.WaitSeats[0].GetClientBehaviour());
            Assert.Equal("0人", TextOf("MainPane_U", "QueueText_U"));
            // 下一位在 10 / (0.7 * InitSpeed) 秒后到
            var interval = 10 / (0.7f * game.Data.InitSpeed);
            // Runs to 0.2 s before the next arrival, counting from the current Time.time; with
            // InitSpeed 2 the interval is 10 / 1.4 ≈ 7.14 s, so this stops near 6.94 s, and the
            // second client must appear within 0.5 s after.
            Run(interval - 0.2f - Time.time);
            Assert.Single(Clients);
            Assert.True(RunUntil(() => Clients.Length == 2, 0.5f));
            // 排队的人按名次每隔 0.5 秒走向队头；名次再排一次，只按新排的走
            GameObject.Find("PopularityToClient").SetActive(false);
            // Spawning is off so only these three guests join; each is then forced to QueueUp so
            // the ranking applies to it.
            for (var i = 0; i < 3; i++)
            {
                ClientsManager.Instance.InitGuest(first.Type, game.BornPos.position);
            }
            var line = ClientsManager.Instance.LineQueue.ToArray();
            foreach (var client in line)
            {
                client._clientState = ClientState.QueueUp;
            }
            // Ranked twice 0.3 s apart: with three in line the last moves (3 − 1) × 0.5 = 1 s
            // after the second call, so it is still queued at 0.9 s and moving by 1.1 s; a timer
            // kept from the first call would have fired at 0.7 s.
            ClientsManager.Instance.UpdateAllQueuePos();
            Run(0.3f);
            ClientsManager.Instance.UpdateAllQueuePos();
            Run((line.Length - 1) * 0.5f - 0.1f);
            Assert.Equal(ClientState.QueueUp, State(line.Last()));
            Assert.True(RunUntil(() => State(line.Last()) == ClientState.MoveToLineHead, 0.2f));
        }

        [Fact]
        public void A_seated_customer_orders_gets_angry_after_3_s_leaves_after_27_s_and_a_tapped_order_sends_them_to_wash()
        {
            var game = Scene();
            // Washers are removed so nobody takes the order and the seated client's anger runs its
            // full course.
            foreach (var washer in Object.FindObjectsOfType<WashBehaviour>())
            {
                Object.Destroy(washer.gameObject);
            }
            var first = Clients.Single();
            Assert.True(RunUntil(() => State(first) == ClientState.Order, 10));
            var order = OrderFactory.Instance.GetComponentInChildren<OrderBtn>();
            Assert.Same(game.HairSprites["stage1_01_0"], order.transform.Find("Frame/Sprite").GetComponent<UnityEngine.UI.Image>().sprite);
            // Anger comes 3 s after ordering: still Breath at 2.9 s, AngryStand at 3.1 s.
            Run(2.9f);
            Assert.Equal("Breath", Anim(first));
            Run(0.2f);
            Assert.Equal("AngryStand", Anim(first));
            Run(1f);
            var angry = Playing(ParticleType.Angry).Single();
            // Elapsed since the order is 3.1 + 1 + 22.7 = 26.8 s, still ordering; past 27 s the
            // client leaves, freeing wait seat 0 and stopping its angry particle, and a frame
            // later the order button compares equal to null.
            Run(27 - 4.1f - 0.2f);
            Assert.Equal(ClientState.Order, State(first));
            Assert.True(RunUntil(() => State(first) == ClientState.MoveToOut, 0.3f));
            Assert.False(game.Data.WaitSeats[0].GetHaveClientState());
            Assert.False(angry.particle.isPlaying);
            Run(0.05f);
            Assert.True(order == null);

            // The second client has been waiting long enough to be angry; tapping its order stops
            // that particle, counts one order and sends it to wash within 0.2 s.
            var second = game.Data.WaitSeats[1].GetClientBehaviour();
            Assert.Equal(ClientState.Order, State(second));
            var fury = (ParticleCtrl)second.Get("angryParticle");
            Assert.True(fury.particle.isPlaying);
            TapOrder(second);
            Assert.False(fury.particle.isPlaying);
            Assert.True(second.HaveOrder);
            Assert.Equal("1", TextOf("MainPane_U", "OrderNum_U"));
            Assert.True(RunUntil(() => State(second) == ClientState.MoveToWash, 0.2f));

            // 洗头工走到生气的客人跟前：先坐回去，坐好后只拿出手机或杂志中的一样
            ClientBehaviour cross = null;
            // Up to 60 s for any angry client still ordering, which the washer then walks over to.
            Assert.True(RunUntil(() => (cross = Clients.FirstOrDefault(c => State(c) == ClientState.Order && (bool)c.Get("_angry"))) != null, 60));
            Run(1.1f);
            // The seed fixes the choice: with seed 3 the client takes the phone, child 2 of the
            // left hand, while child 1 stays hidden.
            UnityEngine.Random.InitState(3);
            cross.ChangeClientState(ClientState.Talk);
            Assert.Equal("AngrySeat", Anim(cross));
            Run(1.1f);
            var hand = (Transform)cross.Get("_LeftHand");
            Assert.Equal(("TakePhone", true, false), (Anim(cross), hand.GetChild(2).gameObject.activeSelf, hand.GetChild(1).gameObject.activeSelf));
        }

        [Fact]
        public void A_washer_washes_a_customer_at_a_free_wash_seat_for_5_s_over_the_wash_speed()
        {
            var game = Scene();
            // WashSpeed 2 makes the wash last 5 / 2 = 2.5 s: still washing at 2.35 s, done by 2.65
            // s.
            game.Data.WashSpeed = 2;
            var washer = Object.FindObjectsOfType<WashBehaviour>().Single();
            var client = Clients.Single();
            // 洗头工正在点单时玩家先点了订单：洗头工放下这单，已数的时间不带到下一件事
            Assert.True(RunUntil(() => washer.WashState == WashState.Order, 40));
            // The tap comes one second into the washer's Order state; the wash below still has to
            // last the full 2.5 s.
            Run(1f);
            TapOrder(client);
            Assert.True(RunUntil(() => washer.WashState == WashState.wash, 40));
            var seat = game.Data.WashSeats[0];
            Assert.Same(client, seat.GetClientBehaviour());
            Assert.Equal(ClientState.Washing, State(client));
            Assert.Equal("Wash", Anim(washer));
            Assert.Single(Playing(ParticleType.PaoPao));
            Run(2.5f - 0.15f);
            Assert.Equal(ClientState.Washing, State(client));
            Assert.True(RunUntil(() => State(client) != ClientState.Washing, 0.3f));
            // After washing the client looks for a barber seat or already heads to one, and the
            // bubble particles are gone.
            Assert.Contains(State(client), new[] { ClientState.FindBarberSeat, ClientState.MoveToBarber });
            Assert.Empty(Playing(ParticleType.PaoPao));
        }

        [Fact]
        public void A_hairdresser_cuts_for_10_s_over_the_barber_speed_tapping_doubles_it_and_hears_the_level_up()
        {
            var game = Scene();
            Go("RayFind").AddComponent<RayFind>();
            var hairdresser = Object.FindObjectsOfType<HairdresserBehaviour>().Single();
            var client = Clients.Single();
            Assert.True(RunUntil(() => (bool)hairdresser.Get("_barber"), 60));
            Assert.Equal(ClientState.Barber, State(client));
            var speed = game.OriginalBarberSpeed;
            // Holding the pointer on the hairdresser's collider doubles BarberSpeed after one
            // frame and plays one SpeedUp particle.
            EngineHost.SetPointer(true, hairdresser.GetComponent<BoxCollider>());
            Run(0.05f);
            Assert.Equal(2 * speed, game.Data.BarberSpeed);
            Assert.Single(Playing(ParticleType.SpeedUp));
            // 按着滑到别的东西上：恢复原速，按回理发师又加快
            EngineHost.SetPointer(true, Go("Floor").AddComponent<BoxCollider>());
            Run(0.05f);
            Assert.Equal(speed, game.Data.BarberSpeed);
            Assert.Empty(Playing(ParticleType.SpeedUp));
            EngineHost.SetPointer(true, hairdresser.GetComponent<BoxCollider>());
            // Held on the hairdresser, the cut lasts 10 / (2 × speed); for a speed of 1 that is 5
            // s, so the client still sits 0.25 s before and pays within 0.4 s; releasing restores
            // the speed.
            Run(10 / (2 * speed) - 0.25f);
            Assert.Equal(ClientState.Barber, State(client));
            Assert.True(RunUntil(() => State(client) == ClientState.Pay, 0.4f));
            EngineHost.SetPointer(false);
            Run(0.05f);
            Assert.Equal(speed, game.Data.BarberSpeed);
            Assert.Empty(Playing(ParticleType.SpeedUp));

            // Enough money for the level-up; its BarberUpgrade particle must play under the
            // hairdresser's Body, and a hairdresser made by the factory is parented to SceneCrl.
            game.Data.Money = "1000000000";
            game.BarberLvUp();
            Assert.Contains(Playing(ParticleType.BarberUpgrade), p => p.transform.parent == hairdresser.Body);
            var made = GameFactory.InitHairdresser(game.Data.HairdresserInfo.HairdresserType, hairdresser.transform, game.SceneCrl.transform);
            Assert.Same(game.SceneCrl.transform, made.transform.parent);
        }

        [Fact]
        public void A_customer_who_paid_walks_out_and_comes_back_as_the_next_customer_of_that_type()
        {
            var game = Scene();
            var first = Clients.Single();
            var head = first.transform.Find("Head");
            Assert.True(RunUntil(() => State(first) == ClientState.MoveToOut, 90));
            // While walking out the head has three children; one frame after the client is
            // deactivated it has two.
            Assert.Equal(3, head.childCount);
            Assert.True(RunUntil(() => !first.gameObject.activeSelf, 10));
            Assert.True(Vector3.Distance(game.EndPos.position, first.transform.position) <= 1);
            Run(0.05f);
            Assert.Equal(2, head.childCount);
            // The same type reuses this deactivated client rather than making a new one, shows its
            // hair again and appends it to the line heading for the line head.
            ClientsManager.Instance.InitGuest(first.Type, game.BornPos.position);
            Assert.True(first.gameObject.activeSelf);
            Assert.Same(first, ClientsManager.Instance.LineQueue.Last());
            Assert.Equal(ClientState.MoveToLineHead, State(first));
            Assert.True(head.Find("Hair").gameObject.activeSelf);
            var queue = ClientsManager.Instance.LineQueue.Count;
            // QueueIndex is one more than the line count, which already includes this client, and
            // the queue text shows that count.
            Assert.Equal(queue + 1, first.QueueIndex);
            Assert.Equal(queue + "人", TextOf("MainPane_U", "QueueText_U"));
            // 不给位置的那种也把回收的顾客重新放出来
            first.gameObject.SetActive(false);
            // Put back in the type's pool by hand, then InitGuest without a position must reuse it
            // as well.
            ClientsManager.Instance.AddGuestsToDic(first.Type, first);
            ClientsManager.Instance.InitGuest(first.Type);
            Assert.True(first.gameObject.activeSelf);
        }

        [Fact]
        public void The_rich_visitor_comes_by_the_button_to_a_free_wait_seat_and_gets_a_perm()
        {
            var game = Scene();
            var first = Clients.Single();
            Assert.True(RunUntil(() => State(first) == ClientState.Order, 10));
            // The button hides on the click, and a frame later the rich visitor, of type Default,
            // sits in wait seat 1 since seat 0 holds the first client.
            Click("MainPane_U", "RichManBtn_U");
            Assert.False(Widget("MainPane_U", "RichManBtn_U").activeSelf);
            Run(0.05f);
            Assert.False(game.HaveRichMan);
            var rich = Clients.Single(c => c.Type == ClientType.Default);
            Assert.Same(rich, game.Data.WaitSeats[1].GetClientBehaviour());
            // 洗头工只接排队名单上的订单，贵客的单由玩家点
            Assert.True(RunUntil(() => State(rich) == ClientState.Order, 10));
            Run(0.1f);
            TapOrder(rich);
            var hairdresser = Object.FindObjectsOfType<HairdresserBehaviour>().Single();
            // Up to 120 s for the hairdresser to start a perm on the rich visitor; it shows one
            // hairSmog particle, finishes within 10.5 s and clears the Perm field.
            Assert.True(RunUntil(() => hairdresser.Get("Perm") != null && hairdresser.barberSeat.GetClientBehaviour() == rich, 120));
            Assert.Single(Playing(ParticleType.hairSmog));
            Assert.Equal(ClientState.Barber, State(rich));
            Assert.True(RunUntil(() => State(rich) == ClientState.Pay, 10.5f));
            Assert.True((Object)hairdresser.Get("Perm") == null);
            var seat = game.Data.WaitSeats[0].transform;
            // A client made by GameFactory at a seat takes the seat's position and is parented to
            // SceneCrl.
            var made = GameFactory.InitClient(ClientType.Default, seat, game.SceneCrl.transform);
            Assert.Equal((seat.position, game.SceneCrl.transform), (made.transform.position, made.transform.parent));
            // 按钮过一阵又随机出现，10 秒后收起
            var button = Widget("MainPane_U", "RichManBtn_U");
            // Up to 600 s for the button to reappear; 10.1 s later it is hidden again.
            Assert.True(RunUntil(() => button.activeSelf, 600));
            Run(10.1f);
            Assert.False(button.activeSelf);
            // 每 15 秒（游戏时间，不论帧多密）才抽一次
            EngineHost.Run(4.5f, 0.01f);
            Assert.False(button.activeSelf);
        }

        [Fact]
        public void Particles_are_pooled_by_type_and_played_and_stopped_in_groups()
        {
            Scene();
            var particles = ParticleManager.Instance;
            var a = particles.PlayParticle(ParticleType.Happy, Vector3.zero);
            // Stopping twice must pool the particle once only: the next Play hands it back, the
            // one after a different object.
            a.StopParticle();
            a.StopParticle();
            Assert.Same(a, particles.PlayParticle(ParticleType.Happy, Vector3.one));
            Assert.NotSame(a, particles.PlayParticle(ParticleType.Happy, Vector3.one));
            Assert.True(a.particle.isPlaying);
            // PlayOnce returns the particle to the pool after its main duration; 0.1 s later it is
            // inactive and is the next Happy handed out.
            var b = particles.PlayParticle(ParticleType.Happy, Vector3.zero).PlayOnce();
            Assert.NotSame(a, b);
            Run(b.particle.main.duration + 0.1f);
            Assert.False(b.gameObject.activeSelf);
            Assert.Same(b, particles.PlayParticle(ParticleType.Happy, Vector3.zero));

            var group = new[] { particles.InitParticle(ParticleType.toufa, Vector3.zero), particles.InitParticle(ParticleType.paomo, Vector3.zero) }.ToList();
            particles.AppendParticle("g", group);
            // An unknown group name yields null.
            Assert.Null(particles.AppendPlay("none"));
            var playing = particles.AppendPlay("g");
            Assert.All(group, p => Assert.True(p.particle.isPlaying));
            // AppendStop deactivates every particle of the group, and the group can be played
            // again.
            particles.AppendStop("g", playing);
            Assert.All(group, p => Assert.False(p.gameObject.activeSelf));
            particles.AppendPlay("g");
            Assert.All(group, p => Assert.True(p.particle.isPlaying));
            // 同名的组再放进来：换成新的那组，不多存一份
            particles.AppendParticle("x", new List<ParticleCtrl>());
            particles.AppendParticle("g", group);
            var next = new List<ParticleCtrl> { particles.InitParticle(ParticleType.paomo, Vector3.zero) };
            particles.AppendParticle("g", next);
            // Two entries, x and g, so storing g again replaced it instead of adding one.
            Assert.Equal(2, particles.ParticleGroupList.Count);
            Assert.Same(next, particles.AppendPlay("g")["g"]);
            // 缩放着放的一次性特效，放完也回池
            var scaled = particles.ScaleParticle(ParticleType.hairSmog, Vector3.zero).PlayOnce();
            Run(scaled.particle.main.duration + 0.1f);
            Assert.False(scaled.gameObject.activeSelf);
            Assert.Same(scaled, particles.PlayParticle(ParticleType.hairSmog, Vector3.zero));
        }

        [Fact]
        public void Hair_is_taken_from_the_pool_or_made_from_its_prefab_and_the_pool_keeps_four_of_a_type()
        {
            Fresh();
            Prefabs();
            var hairs = HairStyleManager.Instance;
            var head = Go("Head").transform;
            hairs.UseHair(HairType.Two, head);
            Assert.Equal("hair1(Clone)", head.GetChild(0).name);
            // Five hairs go to a pool that keeps four; after a frame the fifth has been destroyed.
            var kept = Enumerable.Range(0, 5).Select(i => Go("kept" + i).AddComponent<Hair>()).ToArray();
            foreach (var hair in kept)
            {
                hairs.AddToDic(HairType.Two, hair);
            }
            Run(0.05f);
            Assert.True(kept[4] == null);
            // The four kept hairs are reused in the order they were added, each moved under the
            // head.
            for (int i = 0; i < 4; i++)
            {
                hairs.UseHair(HairType.Two, head);
                Assert.Same(head, kept[i].transform.parent);
            }
            hairs.UseHair(HairType.Two, head);
            // With the pool empty, the next hair is instantiated from the prefab again: 1 clone +
            // 4 pooled + 1 new = 6 children.
            Assert.Equal(6, head.childCount);
        }

        [Fact]
        public void A_customer_takes_no_wait_seat_that_is_not_usable_and_waits_at_the_line_head()
        {
            var game = Scene();
            // With every wait seat unusable, the client keeps looking and still counts in the
            // queue text.
            game.Data.WaitSeats.ForEach(s => s.ChangeCanUseState(false));
            var client = Clients.Single();
            Assert.True(RunUntil(() => State(client) == ClientState.FindWaitSeat, 5));
            Run(1);
            Assert.Equal(ClientState.FindWaitSeat, State(client));
            Assert.Equal("1人", TextOf("MainPane_U", "QueueText_U"));
            // Freeing seat 2 alone is picked up within 0.2 s, so the search skips unusable seats
            // rather than waiting on the first one.
            game.Data.WaitSeats[2].ChangeCanUseState(true);
            Assert.True(RunUntil(() => State(client) == ClientState.MoveToWait, 0.2f));
            Assert.Same(client, game.Data.WaitSeats[2].GetClientBehaviour());
        }

        [Fact]
        public void A_customer_waits_where_they_are_while_the_wash_seat_is_taken_or_the_barber_seat_is_being_cleaned()
        {
            var game = Scene();
            var washSeat = game.Data.WashSeats[0];
            var barberSeat = game.Data.BarberSeats[0];
            // Wash seat 0 is marked taken and barber seat 0 is being cleaned, so the client stops
            // at each of these steps until the block is lifted.
            washSeat.ChangeState(true);
            barberSeat.Clearing = true;
            var client = Clients.Single();
            Assert.True(RunUntil(() => State(client) == ClientState.FindWashSeat, 30));
            Run(1);
            Assert.Equal(ClientState.FindWashSeat, State(client));
            // While stuck looking for a wash seat, the client still holds wait seat 0.
            Assert.Same(client, game.Data.WaitSeats[0].GetClientBehaviour());
            washSeat.ChangeState(false);
            Assert.True(RunUntil(() => State(client) == ClientState.MoveToWash, 0.2f));
            Assert.Same(client, washSeat.GetClientBehaviour());
            Assert.True(RunUntil(() => State(client) == ClientState.FindBarberSeat, 30));
            Run(1);
            Assert.Equal(ClientState.FindBarberSeat, State(client));
            barberSeat.Clearing = false;
            Assert.True(RunUntil(() => State(client) == ClientState.MoveToBarber, 0.2f));
            Assert.Same(client, barberSeat.GetClientBehaviour());
        }

        [Fact]
        public void A_hairdresser_walks_over_to_a_customer_at_a_seat_that_has_no_hairdresser()
        {
            var game = Scene();
            var own = game.Data.BarberSeats[0];
            var other = game.Data.BarberSeats[1];
            // Seat 1 is opened and seat 0, the hairdresser's own, is being cleaned, so the client
            // can only sit at seat 1.
            other.ChangeCanUse(true);
            own.Clearing = true;
            var hairdresser = Object.FindObjectsOfType<HairdresserBehaviour>().Single();
            var client = Clients.Single();
            Assert.True(RunUntil(() => State(client) == ClientState.Barber, 60));
            Assert.Same(client, other.GetClientBehaviour());
            Assert.True(RunUntil(() => (bool)hairdresser.Get("_barber"), 2));
            // The hairdresser ends within 0.1 of the spot FindPos gives for seat 1, and only seat
            // 1 is flagged as having a hairdresser.
            Assert.True(Vector3.Distance(MyTools.FindPos.HairdresserPos(other.transform.position), hairdresser.transform.position) <= 0.1f);
            Assert.True(other.hairdresser);
            Assert.False(own.hairdresser);
            Assert.True(RunUntil(() => State(client) == ClientState.Pay, 10.5f));
        }
    }
}
