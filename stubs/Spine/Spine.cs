// Stand-in for Spine runtime (Esoteric Software): AnimationState and its tracks on the clock, Skeleton, Slot, Bone, Skin, attachments
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public delegate void StartEndDelegate(AnimationState state, int trackIndex);
	public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

	public class Animation
	{
		public string name;
		public Animation(string name) { this.name = name; }
		public string Name { get { return name; } }
	}

	public class TrackEntry
	{
		public Animation animation;
		public bool loop;
		public float time, endTime;
		internal float delay;
		internal TrackEntry next;
		public Animation Animation { get { return animation; } }
		public bool Loop { get { return loop; } set { loop = value; } }
	}

	/// <summary>Tracks of animations. With no skeleton data here, every animation lasts AnimationSeconds.</summary>
	public class AnimationState
	{
		public static float AnimationSeconds = 1f;
		readonly List<TrackEntry> _tracks = new List<TrackEntry>();
		public event StartEndDelegate End;
		public event CompleteDelegate Complete;

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex >= 0 && trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = NewEntry(animationName, loop);
			SetCurrent(trackIndex, entry);
			return entry;
		}

		/// <summary>Queues after the last entry; a delay of 0 or less counts from that entry's end.</summary>
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry entry = NewEntry(animationName, loop);
			TrackEntry last = GetCurrent(trackIndex);
			if (last == null)
			{
				SetCurrent(trackIndex, entry);
				return entry;
			}
			while (last.next != null)
				last = last.next;
			last.next = entry;
			entry.delay = delay <= 0 ? delay + last.endTime : delay;
			return entry;
		}

		public void ClearTrack(int trackIndex)
		{
			TrackEntry current = GetCurrent(trackIndex);
			if (current == null)
				return;
			current.next = null;
			if (End != null)
				End(this, trackIndex);
			_tracks[trackIndex] = null;
		}

		/// <summary>Complete at each end of the animation (each cycle when looping); then the queued entry
		/// takes over once its delay is reached, or a finished one-shot with nothing queued is cleared.</summary>
		public void Update(float delta)
		{
			for (int i = 0; i < _tracks.Count; i++)
			{
				TrackEntry entry = _tracks[i];
				if (entry == null)
					continue;
				float lastTime = entry.time;
				entry.time += delta;
				if (entry.endTime > 0 && Complete != null
					&& (entry.loop ? Math.Floor(lastTime / entry.endTime) < Math.Floor(entry.time / entry.endTime)
						: lastTime < entry.endTime && entry.time >= entry.endTime))
					Complete(this, i, (int)(entry.time / entry.endTime));
				if (_tracks[i] != entry)
					continue;
				if (entry.next != null)
				{
					if (entry.time >= entry.next.delay)
						SetCurrent(i, entry.next);
				}
				else if (!entry.loop && entry.time >= entry.endTime)
					ClearTrack(i);
			}
		}

		TrackEntry NewEntry(string animationName, bool loop)
		{
			return new TrackEntry { animation = new Animation(animationName), loop = loop, endTime = AnimationSeconds };
		}

		/// <summary>End fires for the replaced entry while GetCurrent still returns it.</summary>
		void SetCurrent(int trackIndex, TrackEntry entry)
		{
			while (_tracks.Count <= trackIndex)
				_tracks.Add(null);
			TrackEntry current = _tracks[trackIndex];
			if (current != null)
			{
				current.next = null;
				if (End != null)
					End(this, trackIndex);
			}
			_tracks[trackIndex] = entry;
		}
	}

	/// <summary>The skeleton's slots, skin and tint. Slots and bones come from the skeleton data when there is
	/// some; a slot the data lacks (or with no data, any slot) is made on first ask at the origin, and any skin
	/// or attachment name is taken.</summary>
	public class Skeleton
	{
		readonly Dictionary<string, Slot> _slots = new Dictionary<string, Slot>();

		public Skeleton() { }

		public Skeleton(SkeletonData data)
		{
			Dictionary<string, Bone> bones = new Dictionary<string, Bone>();
			foreach (SkeletonData.BoneData b in data.bones)
				bones[b.name] = new Bone(b, b.parent == null ? null : bones[b.parent]);
			foreach (SkeletonData.SlotData s in data.slots)
				_slots[s.name] = new Slot(s.name, bones[s.bone]);
		}
		public float R { get; set; } = 1f;
		public float G { get; set; } = 1f;
		public float B { get; set; } = 1f;
		public float A { get; set; } = 1f;
		public Skin Skin { get; private set; }

		public Slot FindSlot(string slotName)
		{
			if (slotName == null)
				throw new ArgumentNullException("slotName");
			Slot slot;
			if (!_slots.TryGetValue(slotName, out slot))
				_slots[slotName] = slot = new Slot(slotName);
			return slot;
		}

		public void SetSkin(string skinName)
		{
			Skin = new Skin(skinName);
		}

		public void SetAttachment(string slotName, string attachmentName)
		{
			FindSlot(slotName).Attachment = attachmentName == null ? null : new Attachment(attachmentName);
		}
	}

	public class Slot
	{
		public Attachment attachment;
		public Slot(string name) : this(name, new Bone(null, null)) { }
		internal Slot(string name, Bone bone)
		{
			Data = new SlotData(name);
			Bone = bone;
		}
		public SlotData Data { get; private set; }
		public Bone Bone { get; private set; }
		public Attachment Attachment { get { return attachment; } set { attachment = value; } }
	}

	/// <summary>Setup pose of a slot: white.</summary>
	public class SlotData
	{
		public SlotData(string name) { Name = name; }
		public string Name { get; private set; }
		public float R { get; set; } = 1f;
		public float G { get; set; } = 1f;
		public float B { get; set; } = 1f;
		public float A { get; set; } = 1f;
	}

	/// <summary>A bone in its setup pose: its world position is its parent's plus its own offset, turned by the
	/// parent's rotation (no data: the skeleton's origin).</summary>
	public class Bone
	{
		internal Bone(SkeletonData.BoneData data, Bone parent)
		{
			if (data == null) return;
			float cos = (float)Math.Cos(Rotation(parent) * Math.PI / 180), sin = (float)Math.Sin(Rotation(parent) * Math.PI / 180);
			float px = parent == null ? 0 : parent.WorldX, py = parent == null ? 0 : parent.WorldY;
			WorldX = px + data.x * cos - data.y * sin;
			WorldY = py + data.x * sin + data.y * cos;
			WorldRotation = Rotation(parent) + data.rotation;
		}
		static float Rotation(Bone parent) { return parent == null ? 0 : parent.WorldRotation; }
		public float WorldX { get; private set; }
		public float WorldY { get; private set; }
		public float WorldRotation { get; private set; }
	}

	/// <summary>The setup pose of a skeleton as Spine's JSON export holds it: bones (name, parent, x, y,
	/// rotation) and slots (name, bone).</summary>
	public class SkeletonData
	{
		public class BoneData { public string name { get; set; } public string parent { get; set; } public float x { get; set; } public float y { get; set; } public float rotation { get; set; } }
		public class SlotData { public string name { get; set; } public string bone { get; set; } }
		public List<BoneData> bones { get; set; } = new List<BoneData>();
		public List<SlotData> slots { get; set; } = new List<SlotData>();

		public static SkeletonData FromJson(string json) { return System.Text.Json.JsonSerializer.Deserialize<SkeletonData>(json); }
	}

	public class Skin
	{
		public Skin(string name) { Name = name; }
		public string Name { get; private set; }
	}

	public class Attachment
	{
		public Attachment(string name) { Name = name; }
		public string Name { get; private set; }
		public override string ToString() { return Name; }
	}

	/// <summary>Puts a GameObject in a slot.</summary>
	public class GameObjectAttachment : Attachment
	{
		public GameObjectAttachment(GameObject gameObject, string name) : base(name) { GameObject = gameObject; }
		public GameObject GameObject { get; private set; }
	}
}
