/*
 * Models one bullet, drawn as either an Ellipse or a Rectangle depending on BulletKind, whose
 * position is kept in the shape's Margin Left and Top. Set turns the line from that position to
 * Target into a unit vector stored in Vec. Each MoveEllipse or MoveRectangle call then steps the
 * shape by Vec times Speed, and the rectangle also spins. Set must run before any move, because
 * Vec starts at (0,0) and the shape would not move.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BartenderShot
{
    public class ClassBullet
    {
        private bool _bartenderShot = true;
        public bool BartenderShot
        {
            get { return _bartenderShot; }
            set { _bartenderShot = value; }
        }
        private BulletKind _bulletKind;
        public BulletKind BulletKind
        {
            get { return _bulletKind; }
            set { _bulletKind = value; }
        }
        private Ellipse _ellipse = new Ellipse();
        public Ellipse Ellipse
        {
            get { return _ellipse; }
            set { _ellipse = value; }
        }
        private Rectangle _rectangle = new Rectangle();
        public Rectangle Rectangle
        {
            get { return _rectangle; }
            set { _rectangle = value; }
        }
        private float _angle;
        public float Angle
        {
            get { return _angle; }
            set { _angle = value; }
        }
        private int _speed;
        public int Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }
        
        private Point _target;
        public Point Target
        {
            get { return _target; }
            set { _target = value; }
        }
        private Point _vec;
        public Point Vec
        {
            get { return _vec; }
            set { _vec = value; }
        }
        public bool SetVec { get; set; }
        private bool _delete;
        public bool FlagDelete
        {
            get { return _delete; }
            set { _delete = value; }
        }

        /// <summary>
        /// Only the Normal and Rec kinds set Vec and SetVec; for any other kind both keep their
        /// values. For example, a margin of (0,0) and a Target of (30,40) give a distance of
        /// (30,40), a length of 50 and a Vec of (0.6,0.8).
        /// </summary>
        public void Set()
        {
            switch (this.BulletKind)
            {
                case BulletKind.Normal:
                    Point distEllipse = ReturnVecDistance(new Point(this.Ellipse.Margin.Left, this.Ellipse.Margin.Top), this.Target);
                    this.Vec = ReturnNormalize(distEllipse);
                    SetVec = true;
                    break;
                case BulletKind.Rec:
                    Point distRec = ReturnVecDistance(new Point(this.Rectangle.Margin.Left, this.Rectangle.Margin.Top), this.Target);
                    this.Vec = ReturnNormalize(distRec);
                    SetVec = true;
                    break;
            }
        }

        /// <summary>
        /// With Vec (0.6,0.8) and Speed 10, a margin at (0,0) moves to (6,8); the new Thickness
        /// leaves Right and Bottom at 0.
        /// </summary>
        public void MoveEllipse()
        {
            this.Ellipse.Margin = new Thickness
            {
                Left = this.Ellipse.Margin.Left + this.Vec.X * this.Speed,
                Top = this.Ellipse.Margin.Top + this.Vec.Y * this.Speed,
            };
        }

        public void MoveRectangle()
        {
            this.Rectangle.Margin = new Thickness
            {
                Left = this.Rectangle.Margin.Left + this.Vec.X * this.Speed,
                Top = this.Rectangle.Margin.Top + this.Vec.Y * this.Speed,

            };

            // Each call adds 45 degrees and rotates the rectangle about its centre. The reset runs
            // after the transform is built, so a 360-degree frame is drawn before Angle returns to
            // 0, which looks the same.
            this.Angle += 45.0f;

            var transform = new System.Windows.Media.RotateTransform(this.Angle);
            transform.CenterX = this.Rectangle.Width / 2.0;
            transform.CenterY = this.Rectangle.Height / 2.0;

            this.Rectangle.RenderTransform = transform;
            if (this.Angle >= 360.0f) this.Angle = 0.0f;

        }

        public Point ReturnVecDistance(Point from, Point to)
        {
            Point target = new Point
            {
                X = to.X - from.X,
                Y = to.Y - from.Y,
            };
            return target;
        }

        public Point ReturnNormalize(Point target)
        {
            Point vec = target;

            // ベクトル方向の単位ベクトルを計算
            double length = Math.Sqrt(target.X * target.X + target.Y * target.Y);

            // A zero-length vector, which occurs when the shape already sits on Target, is
            // returned as (0,0) instead of being divided by zero.
            if (length > 0)
            {
                double invNorm = 1.0 / length;
                vec.X *= invNorm;
                vec.Y *= invNorm;
            }
            return vec;
        }
    }
}
